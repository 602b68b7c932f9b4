// Stand-in for Firebase Storage (Firebase.Storage): the bucket is the folder <data folder>/firebase/storage; an upload copies
// a local file into it, a download copies it back out. Every Task it returns is already complete (faulted when the file is missing).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public sealed class FirebaseStorage
    {
        static readonly FirebaseStorage defaultInstance = new FirebaseStorage();

        public static FirebaseStorage DefaultInstance => defaultInstance;

        public StorageReference RootReference => new StorageReference(string.Empty);
    }

    public class StorageReference
    {
        readonly string path;   // "maps/x.xml", no leading slash

        internal StorageReference(string path) { this.path = path; }

        public string Path => "/" + path;

        public StorageReference Child(string pathString)
        {
            string child = string.Join("/", pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            return new StorageReference(path.Length == 0 ? child : path + "/" + child);
        }

        string BucketFile => System.IO.Path.Combine(UnityEngine.Engine.DataPath, "firebase", "storage", path);

        public Task<StorageMetadata> PutFileAsync(string filePath)
        {
            if (!File.Exists(filePath))
                return Task.FromException<StorageMetadata>(new FileNotFoundException("File not found.", filePath));
            string target = BucketFile;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
            File.Copy(filePath, target, true);
            return Task.FromResult(new StorageMetadata(Path, new FileInfo(target).Length));
        }

        public Task GetFileAsync(string destinationFilePath)
        {
            string source = BucketFile;
            // A missing object faults here with a FileNotFoundException that carries the reference
            // path, where Firebase faults with a StorageException whose error code is
            // ObjectNotFound.
            if (!File.Exists(source))
                return Task.FromException(new FileNotFoundException("Object does not exist at location.", Path));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(destinationFilePath)));
            File.Copy(source, destinationFilePath, true);
            return Task.CompletedTask;
        }
    }

    public class StorageMetadata
    {
        internal StorageMetadata(string path, long sizeBytes)
        {
            Path = path;
            SizeBytes = sizeBytes;
        }

        public string Path { get; }

        public long SizeBytes { get; }
    }
}
