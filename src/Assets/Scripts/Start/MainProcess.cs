// Values of Global.mainState: which screen of the Main scene is showing.
public enum MainProcess
{
    MainChapter = 1,    // chapter select
}
