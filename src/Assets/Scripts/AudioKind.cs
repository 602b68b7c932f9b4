// Indices into SoundManager.audioResource (the order of SoundManager.IterativeAudioLoad).
public enum AudioKind
{
    TapButton = 18,     // Audio/SFX/Button_Default
}
