using UnityEngine;
using Xunit;

// The small scripts that come into the build with the engine alone: the audio singleton and the hub's notice buttons.
public class ClientPiecesTests : GameTest
{
    /// <summary>
    /// Stands in for the hub: each handler records which button reached it, so one field tells the
    /// last click apart.
    /// </summary>
    class Hub : MonoBehaviour
    {
        public string clicked;
        void OnClickBossWar() { clicked = "boss"; }
        void OnClickTheifBoss() { clicked = "thief boss"; }
        void OnClickCountryWar() { clicked = "country war"; }
        void OnClickThieveWar() { clicked = "thieves"; }
        void OnClickWorldTree() { clicked = "world tree"; }
    }

    [Fact]
    public void AudioSystemStaysOneAcrossScenesAndKeepsItsVolumes()
    {
        AudioSystem audio = AudioSystem.Instance;
        audio.Init();
        GameObject second = new GameObject("second");
        second.AddComponent<AudioSystem>();
        // Unity's == treats a destroyed object as null, so this shows the second AudioSystem was
        // destroyed at once.
        Assert.True(second == null);
        Application.LoadLevel("test");
        World.Frames(1);
        Assert.True(audio != null);
        Assert.Same(audio, AudioSystem.Instance);
        Assert.NotNull(audio.transform.Find("BGM").GetComponent<AudioSource>());

        AudioSystem.BGMVolume = 0.25f;
        AudioSystem.SFXVolume = 0.5f;
        // BGMVolume is kept in PlayerPrefs, and setting SFXVolume also sets NGUITools.soundVolume.
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("BGMVolume", 1f));
        Assert.Equal(0.5f, AudioSystem.SFXVolume);
        Assert.Equal(0.5f, NGUITools.soundVolume);
    }

    [Fact]
    public void NoticeButtonsPassTheirClickUpToTheHub()
    {
        GameObject hub = new GameObject("hub");
        Hub receiver = hub.AddComponent<Hub>();
        string[][] buttons =
        {
            new[] { "bossNoticeBtnMsg", "boss" },
            new[] { "ThiefBossButtion", "thief boss" },
            new[] { "CountryWarNotice", "country war" },
            new[] { "ThieveNoticeBtnMsg", "thieves" },
            new[] { "WorldTreeMainButton", "world tree" },
        };
        foreach (string[] button in buttons)
        {
            GameObject go = new GameObject(button[0]);
            go.transform.parent = hub.transform;
            // Each type is looked up by name in Assembly-CSharp, so every button script must keep
            // exactly the class name in the table.
            go.AddComponent(System.Type.GetType(button[0] + ", Assembly-CSharp"));
            go.SendMessage("OnClick");
            Assert.Equal(button[1], receiver.clicked);
        }
        // DestroyImmediate removes the hub and its buttons in this same frame, before the next
        // test.
        Object.DestroyImmediate(hub);
    }
}
