/*
 * Checks the save store end to end. One test saves a GameData holding one level under a name,
 * finds the file in dataPath's Saves folder, loads it back field by field and clears it. The other
 * test writes a type the store does not admit straight into that folder and expects Load to throw
 * a SerializationException.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class SaveLoadTests : GameTest
{
    [Serializable]
    public class Foreign { public int value; }

    [Fact]
    public void J06_GameDataSavesLoadsAndClears()
    {
        GameData data = new GameData { spks = 42, gamebools_01 = 5, lastPlayed = 2 };
        data.levels.Add(2, new LevelData { id = 2, fnsh = true, tiles = 3 });

        Assert.False(SaveLoad.HasData("data"));
        SaveLoad.Save(data, "data");
        Assert.True(File.Exists(Path.Combine(dataPath, "Saves", "data")));
        Assert.True(SaveLoad.HasData("data"));

        GameData loaded = SaveLoad.Load<GameData>("data");
        Assert.Equal(42, loaded.spks);
        Assert.Equal(5u, loaded.gamebools_01);
        Assert.True(loaded.levels[2].fnsh);
        Assert.Equal(3u, loaded.levels[2].tiles);

        SaveLoad.Clear("data");
        Assert.False(SaveLoad.HasData("data"));
    }

    [Fact]
    public void J06_LoadRefusesTypesTheBinderDoesNotAdmit()
    {
        // File.Create throws if its folder is missing, and nothing has saved in this test yet, so
        // the Saves folder is made first.
        Directory.CreateDirectory(Path.Combine(dataPath, "Saves"));
        using (FileStream s = File.Create(Path.Combine(dataPath, "Saves", "bad")))
            new BinaryFormatter().Serialize(s, new Foreign { value = 1 });

        Assert.Throws<SerializationException>(() => SaveLoad.Load<Foreign>("bad"));
    }
}
