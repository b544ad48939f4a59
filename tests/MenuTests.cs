/*
 * Covers the main menu, settings, quitting, credits and the AudioManager that persists across
 * scenes, all through Play's commands. PlayerPrefs.DeleteAll removes PlayerPrefs.txt so that the
 * first-run volumes are written afresh. The settings test then loads the menu a second time so
 * that the sliders are read back from that file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static float[] Sliders() => Play.Find<MenuManager>("Manager").sliders.Select(s => s.GetComponent<Slider>().value).ToArray();

    [Fact]
    public void MainMenuPlaysMusicSendsFishAcrossAndSavesTheFirstVolumes()
    {
        PlayerPrefs.DeleteAll();
        Play.Start("MainMenu", "wait 1");
        Assert.True(Play.Song("MenuMusic1").isPlaying);
        // The sliders start at -10, 0 and 0, and the file keeps the keys in the order they were
        // first set.
        Assert.Equal(new float[] { -10, 0, 0 }, Sliders());
        Assert.Equal(new[] { "mainVolume=-10", "musicVolume=0", "weaponsVolume=0" }, File.ReadAllLines("PlayerPrefs.txt"));

        var first = Object.FindObjectOfType<Fish>();
        // After 12 s the first fish has crossed and been removed. The spawner's count must equal
        // the fish still alive.
        Play.Run("wait 12");
        Assert.True(first == null);
        var swimming = Object.FindObjectsOfType<Fish>().Length;
        Assert.InRange(swimming, 4, 12);
        Assert.Equal(swimming, Play.Find<FishSpawner>("Spawner").spawnedFishCount);
    }

    [Fact]
    public void SettingsSwitchCanvasesAndSaveTheMixerValuesForTheNextStart()
    {
        PlayerPrefs.DeleteAll();
        Play.Start("MainMenu", "wait 1", "press Settings");
        Assert.Null(GameObject.Find("MainCanvas"));
        // The slider change is saved to the file as soon as Back is pressed.
        Play.Run("slide MusicSlider -25", "press Back");
        Assert.Null(GameObject.Find("SettingsCanvas"));
        Assert.NotNull(GameObject.Find("MainCanvas"));
        Assert.Equal(new[] { "mainVolume=-10", "musicVolume=-25", "weaponsVolume=0" }, File.ReadAllLines("PlayerPrefs.txt"));

        Play.Start("MainMenu", "wait 1");
        Assert.Equal(new float[] { -10, -25, 0 }, Sliders());
    }

    [Fact]
    public void QuitEndsTheProgramWithLaterCommandsUnread()
    {
        // Example.Main reads one command per console line until Quit. The test then reads what is
        // left, which is the unread third line.
        var input = new StringReader("wait 0.1\npress Quit\npress Settings\n");
        System.Console.SetIn(input);
        Example.Main(new string[0]);
        Assert.Equal("press Settings", input.ReadToEnd().Trim());
    }

    [Fact]
    public void CreditsRestartTheMusicDriftUpAndEndAtEscapeOrAtTheBottom()
    {
        Play.Start("MainMenu", "wait 1", "press Credits");
        Assert.False(Play.Song("MenuMusic1").isPlaying);
        Play.Run("wait 2");
        Assert.True(Play.Song("MenuMusic1").isPlaying);
        var bottom = GameObject.Find("BottomText").transform;
        var fish = Object.FindObjectsOfType<Fish>().Last().transform;
        var (textY, fishY) = (bottom.position.y, fish.position.y);
        Play.Run("wait 1");
        // Over one second, the credits text rises 0.5 units and the last fish rises 0.4 units.
        Assert.Equal(textY + 0.5f, bottom.position.y, 2);
        Assert.Equal(fishY + 0.4f, fish.position.y, 2);

        Play.Run("key Escape", "wait 0.1");
        Assert.NotNull(Object.FindObjectOfType<MenuManager>());

        // The credits end by themselves between 23.5 and 24.5 s, returning to the menu.
        Play.Start("Credits", "wait 23.5");
        Assert.NotNull(Object.FindObjectOfType<CreditScroll>());
        Play.Run("wait 1");
        Assert.NotNull(Object.FindObjectOfType<MenuManager>());
    }

    [Fact]
    public void OneAudioManagerLivesOnAndPlaysEachSoundOnItsTypesGroup()
    {
        Play.Start("MainMenu", "wait 1");
        var audio = AudioManager.instance;
        Play.Run("press Credits", "wait 1", "key Escape", "wait 1");
        // Going to the credits and back keeps the same single AudioManager.
        Assert.Same(audio, Assert.Single(Object.FindObjectsOfType<AudioManager>()));
        Assert.Same(audio.musicGroup, Play.Song("MenuMusic1").outputAudioMixerGroup);
        Assert.Same(audio.weaponsGroup, Play.Song("PistolShoot").outputAudioMixerGroup);
        Assert.Equal(8, audio.music.Length);
        Assert.Equal("PistolShoot", Assert.Single(audio.weapons).name);

        audio.PlaySound("Seagulls");
        // An unknown sound name is reported on the console.
        Assert.Contains("Track name \"Seagulls\" does not exist", Play.Output.ToString());
    }
}
