// The sister project's editor state: bGEStop keeps GameEngine alive when its shop scene opens.
public class GlobalEditor
{
    public static GlobalEditor pEditor = new GlobalEditor();

    public bool bGEStop;
}
