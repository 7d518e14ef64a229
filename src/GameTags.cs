/// <summary>
/// Shared string constants, so code comparing tags or names uses one spelling per value.
/// </summary>
public static class GameTags
{
    public const string GameplayEffectOn = "GameplayEffectOn";
    public const string GameplayEffectOff = "GameplayEffectOff";
    public const string Building = "Building";
    public const string RedDead = "RedDead";
    public const string Cleaner = "Cleaner";
    public const string Player = "Player";
    public const string Letter = "Letter";
}
