// Item ids of PlayerData.AddItem/GetItemCount/UseItem.
public enum Items
{
    Hint = 0,   // level solution
}
