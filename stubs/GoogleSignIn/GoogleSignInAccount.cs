// Stand-in for Google Sign-In's account (GoogleSignInAccount), as PopupManager.OptionsAndShopScene.cs reads it: a plain signed-in account.
// A new account is the fixed local user unless other values are given; asking for server-side access is recorded and
// answered at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public class GoogleSignInAccount
{
    /// <summary>Every server-side access asked for: (user id, web client id, force refresh) (stand-in record for tests).</summary>
    public static readonly List<(string userId, string webClientId, bool forceRefresh)> ServerAccessRequests = new List<(string, string, bool)>();

    public string UserId { get; }
    public string Email { get; }
    public string GivenName { get; }
    public Uri ImageUrl { get; }

    public GoogleSignInAccount() : this("local-user-0001", "local.user@localhost", "Local") { }

    public GoogleSignInAccount(string userId, string email, string givenName)
    {
        UserId = userId; Email = email; GivenName = givenName;
        ImageUrl = new Uri("file:///dev/null");
    }

    /// <summary>Completed at once; its result is a server auth code made from the user id.</summary>
    public Task<string> RequestServerSideAccessAsync(string webClientId, bool forceRefreshToken)
    {
        ServerAccessRequests.Add((UserId, webClientId, forceRefreshToken));
        return Task.FromResult("stand-in-auth-code-" + UserId);
    }
}
