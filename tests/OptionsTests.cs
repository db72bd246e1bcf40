/*
 * Checks the options panel: values saved on close and read back by the next launch over the same
 * data folder, the puck held while options are open, the language toggle, the skin pickers and the
 * music slider. AssertLabels compares each Text field of InterfaceText in scene.ui.linkUi with the
 * same-named string of a Language.Pack.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : GameTest
{
    [Fact]
    public void ClosingOptionsSavesThemAndTheNextLaunchReadsThemBack()
    {
        Launch();
        // boardRight and paddle2Left each start a slide, so each is followed by 0.5 s before the
        // next click.
        Do("click mmOptions", "slide volumeSounds 0.4", "slide volumeMusic 0.5", "slide rotCam 0", "click opLanguage",
            "click boardRight", "wait 0.5", "click paddle2Left", "wait 0.5", "click opClose");
        Launch();
        string shown = Do("show");
        Assert.Contains("button mmSingle \"Одиночная игра\"", shown);
        Assert.Contains("audio music volume 0.50", shown);
        Assert.Contains("renderer Table board1", shown);
        Assert.Contains("renderer Player2 paddle0", shown);
        // Sound volume and camera rotation are read back from the saved options as well.
        Assert.Equal(0.4f, scene.gc.actualOptions.volumeSound);
        Assert.False(scene.gc.actualOptions.rotCam);
        Assert.Contains("slider rotCam 0", Do("click mmOptions", "show"));
    }

    [Fact]
    public void OptionsPauseThePuckAndClosingResumesItWithTheSameVelocity()
    {
        StartWithFriend();
        // After 1 s in options the puck has not moved; closing restores its velocity exactly and
        // it moves on.
        Do("mouse " + Pixel(0, -1), "wait 0.3", "mouse up");
        Vector3 velocity = scene.puck.velocity, position = scene.puck.position;
        Assert.NotEqual(Vector3.zero, velocity);
        Do("click gmOptions", "wait 1");
        Assert.Equal(position, scene.puck.position);
        Do("click opClose");
        Assert.Equal(velocity, scene.puck.velocity);
        Assert.NotEqual(position, scene.puck.position);
    }

    [Fact]
    public void LanguageButtonSwitchesEveryLabelBothWays()
    {
        Launch();
        Do("click mmOptions", "click opLanguage");
        AssertLabels(new Language.RU());
        Do("click opLanguage");
        AssertLabels(new Language.EN());
    }

    void AssertLabels(Language.Pack pack)
    {
        foreach (FieldInfo label in typeof(InterfaceText).GetFields())
        {
            // gmOptions takes its text from mmOptions; labels without a matching Pack field are
            // skipped.
            FieldInfo text = typeof(Language.Pack).GetField(label.Name == "gmOptions" ? "mmOptions" : label.Name);
            if (text != null) Assert.Equal(text.GetValue(pack), ((Text)label.GetValue(scene.ui.linkUi)).text);
        }
    }

    [Fact]
    public void PickerWrapsPastTheLastSkinAndIgnoresClicksDuringASlide()
    {
        Launch();
        ElementsListUi board = scene.ui.boardsListElement.eli;
        // The second click falls inside the slide and is ignored: the index is 1, while the
        // material becomes board1 only once the 0.5 s slide ends.
        Do("click mmOptions", "click boardRight", "click boardRight");
        Assert.Equal(1, board.CurrentElementShowe);
        Assert.Equal("board0", scene.graphic.boardRenderer.sharedMaterial.name);
        Do("wait 0.5");
        Assert.Equal("board1", scene.graphic.boardRenderer.sharedMaterial.name);
        // Two more slides go from index 1 to 2 and then wrap back to 0.
        Do("click boardRight", "wait 0.5", "click boardRight", "wait 0.5");
        Assert.Equal(0, board.CurrentElementShowe);
        Assert.Equal("board0", scene.graphic.boardRenderer.sharedMaterial.name);
    }

    [Fact]
    public void MusicVolumeSliderSetsThePlayingMusicAtOnce()
    {
        Launch();
        // The slider sets the playing music's volume while options stay open, and the music keeps
        // playing.
        Do("click mmOptions", "slide volumeMusic 0.8");
        Assert.Equal(0.8f, scene.audio.sourceMusic.volume);
        Assert.True(scene.audio.sourceMusic.isPlaying);
    }
}
