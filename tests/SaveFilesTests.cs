using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveFilesTests : Host
{
    [Fact]
    public void SavedStatsAreAesDigitsAndLoadBack()
    {
        var stats = new _PlayerStats { laudanoCounter = 7, achievemenents = new bool[10], dupinReports = new bool[9] };
        stats.dupinReports[3] = true;
        DataManager.Instance.SaveJSON("/PlayerStats.json", StringSerializationAPI.Serialize(typeof(_PlayerStats), stats));

        string raw = File.ReadAllText(Path.Combine(folder, "PlayerStats.json"));
        Assert.True(raw.Length > 0 && raw.All(char.IsDigit));
        var loaded = Load<_PlayerStats>("/PlayerStats.json");
        Assert.Equal(7, loaded.laudanoCounter);
        Assert.True(loaded.dupinReports[3]);
    }
}
