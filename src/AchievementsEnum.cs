/// <summary>
/// Achievement numbers, each the index of its flag in _PlayerStats.achievemenents.
/// </summary>
public static class AchievementsEnum
{
    public const int TD_1 = 0;
    public const int TD_2 = 1;
    public const int TD_3 = 2;
    public const int LAUDANO_SMELLERS = 3;
    public const int LAUDANO_FREAKS = 4;
    public const int FISHY_ONE = 5;
    public const int FISHY_TEN = 6;
    public const int INKFOLKS_ONE = 7;
    public const int INKFOLKS_TEN = 8;
    public const int TELLTALE_HEART = 9;
}
