// One shared instance of a plain class, made on first use (Singleton<DBHelper>.Instance).
public class Singleton<T> where T : new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = new T();
            return instance;
        }
    }
}
