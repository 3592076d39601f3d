/*
 * Tests single components on bare objects. Fresh empties the engine and its Thrown list before
 * making each object. Touch sets one touch and runs frames. OnLargeScreen runs an action at 1600
 * by 960 and restores 800 by 480 even when an assertion fails. Each test reads back positions,
 * textures, GUI sizes or a private field after a known number of frames.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The components with no scene of their own (jobs 21 to 26), on the stand-in's frames and input.
public class ComponentTests
{
    static GameObject Fresh(string name)
    {
        Engine.Clear();
        Engine.Thrown.Clear();
        return new GameObject(name);
    }

    static void Touch(float x, float y, TouchPhase phase, int frames = 1)
    {
        Input.SetTouch(new Vector2(x, y), phase);
        Engine.Run(frames);
    }

    [Fact]
    public void PartKeepsItsPlaceBesideWhatItFollowsAndEasesToItsHeight()
    {
        // There are three cases. With En off the part follows 0.7 behind the leader, with En on it
        // is 0.7 ahead, and with First it is level. In each case the part starts at y 0.6 on the
        // first frame and eases to the leader's height of 3 within 100 frames.
        foreach (var (en, first, dx) in new[] { (false, false, -0.7f), (true, false, 0.7f), (false, true, 0f) })
        {
            var main = Fresh("GameController").AddComponent<GameController>();
            // Disabled so that, as in Unity, its own Update does not run; the part only reads its
            // fields.
            main.enabled = false;
            main.speed = 2;
            var leader = new GameObject("leader").transform;
            leader.position = new Vector3(5, 3, 0);
            var part = new GameObject("part").AddComponent<Part>();
            part.Follow = leader;
            part.main = main;
            part.En = en;
            part.First = first;
            Engine.Run(1);
            Assert.Equal(5 + dx, part.transform.position.x, 4);
            Assert.Equal(0.6, part.transform.position.y, 4);
            Engine.Run(100);
            Assert.Equal(3, part.transform.position.y, 2);
        }
    }

    // The action runs on a screen of 1600 by 960, twice the default.
    static void OnLargeScreen(System.Action action)
    {
        Screen.SetResolution(1600, 960, true);
        try { action(); }
        finally { Screen.SetResolution(800, 480, false); }
    }

    [Fact]
    public void AimingButtonSizesItselfByTheScreenAndShowsWhereATouchBegins()
    {
        // A touch at (300, 300) falls inside the inset of 200, 240, 200, 240, so it shows
        // AimTexture until release. A touch at (150, 150) lies left of x 200 and leaves AimNot in
        // place.
        OnLargeScreen(() =>
        {
            var button = Fresh("aim").AddComponent<AimingButton>();
            button.posx = 4; button.posy = 2; button.wid = 8; button.heig = 4;
            button.AimTexture = new Texture2D();
            button.AimNot = new Texture2D();
            var texture = button.GetComponent<GUITexture>();
            Touch(300, 300, TouchPhase.Began);
            Assert.Equal(new Rect { x = 200, y = 240, width = 200, height = 240 }, texture.pixelInset);
            Assert.Same(button.AimTexture, texture.texture);
            Touch(300, 300, TouchPhase.Ended);
            Assert.Same(button.AimNot, texture.texture);
            Touch(150, 150, TouchPhase.Began);
            Assert.Same(button.AimNot, texture.texture);
            Touch(150, 150, TouchPhase.Ended);
        });
    }

    [Fact]
    public void GUItextregScalesAnOffsetAndSizeMadeFor800By480ToTheScreen()
    {
        // The screen is twice 800 by 480, so an offset of (100, 50) and a size of 20 become (200,
        // 100) and 40.
        OnLargeScreen(() =>
        {
            var g = Fresh("label");
            var text = g.AddComponent<GUIText>();
            text.pixelOffset = new Vector2(100, 50);
            text.fontSize = 20;
            g.AddComponent<GUItextreg>();
            Engine.Run(1);
            Assert.Equal(new Vector2(200, 100), text.pixelOffset);
            Assert.Equal(40, text.fontSize);
        });
    }

    [Fact]
    public void SwipeMovesItsObjectAUnitAFrameAgainstTheSwipe()
    {
        // A move 60 pixels up, held for 3 frames, steps the object down one unit a frame to y -3.
        // The release at (300, 300) is 100 left of the start, so that frame steps once more on
        // each axis, against the swipe, to (1, -4).
        var s = Fresh("swiped").AddComponent<swipe>();
        s.minSwipeDistX = s.minSwipeDistY = 10;
        Touch(400, 240, TouchPhase.Began);
        Touch(400, 300, TouchPhase.Moved, 3);
        Assert.Equal(new Vector3(0, -3, 0), s.transform.position);
        Touch(300, 300, TouchPhase.Ended);
        Assert.Equal(new Vector3(1, -4, 0), s.transform.position);
        Engine.Run(1);
        Assert.False(s.@bool);
    }

    [Fact]
    public void Swipe1KeepsWhereATouchBegan()
    {
        var s = Fresh("swiped").AddComponent<swipe1>();
        Touch(123, 45, TouchPhase.Began);
        Touch(300, 200, TouchPhase.Moved);
        Touch(300, 200, TouchPhase.Ended);
        // startPos is private, so it is read by reflection. It must still hold the Began position
        // after Moved and Ended touches.
        var start = typeof(swipe1).GetField("startPos", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(new Vector2(123, 45), start.GetValue(s));
    }

    [Fact]
    public void DelayedDestroyRemovesItsObjectAfterItsWait()
    {
        // A wait of 0.5 outlasts 24 frames but not 26, so the engine's frame step lies between
        // 1/52 and 1/48 of a second.
        var g = Fresh("effect");
        g.AddComponent<DelayedDestroy>().wait = 0.5f;
        Engine.Run(24);
        Assert.False(g == null);
        Engine.Run(2);
        Assert.True(g == null);
    }
}
