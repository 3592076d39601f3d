using System.Linq;
using UnityEngine;
using Xunit;

// The runner (jobs 11 to 20), through the scene "game" the host builds and the player's commands.
public class RunnerTests
{
    static GameController G { get { return RunnerScene.game; } }
    static Vector3 Lead { get { return G.firstSold.transform.position; } }

    /// <summary>
    /// Written before Play.Scene so the new scene finds them. The volume is reset because
    /// SoundButtonMutes... leaves it at 1 only if it passes, and the value carries over between
    /// tests.
    /// </summary>
    static void Begin(int seed, int ad = 1, int soldMax = 0, int kills = 0, int last = 0, int best = 0)
    {
        PlayerPrefs.SetInt("ad", ad);
        PlayerPrefs.SetInt("sold_max", soldMax);
        PlayerPrefs.SetInt("Kill", kills);
        PlayerPrefs.SetInt("KillLast", last);
        PlayerPrefs.SetInt("KillBest", best);
        AudioListener.volume = 1;
        Play.Scene("game", RunnerScene.Build, seed);
    }

    // Started, with the first line's enemies taken away so that only what a test puts ahead meets the column.
    static void Started(int seed, int column = 1)
    {
        Begin(seed);
        Play.Runner("start", "wait 0.3");
        ClearEnemies();
        for (int i = 1; i < column; i++) G.AddPart();
        Engine.Run(1);
    }

    static void ClearEnemies()
    {
        foreach (var e in Play.All<Enemy>()) Object.Destroy(e.gameObject);
    }

    static GameObject Ahead(GameObject prefab, float dx, float dy = 0)
    {
        return Object.Instantiate(prefab, new Vector3(Lead.x + dx, Lead.y + dy, Lead.y + dy), new Quaternion(0, 0, 0, 1));
    }

    static Enemy Squad(float dx, int men, bool attack = false)
    {
        var e = Ahead(G.field.SpawnEn, dx).GetComponent<Enemy>();
        e.caunt_need = men;
        e.attack = attack;
        return e;
    }

    /// <summary>
    /// Scans only live PartControl objects, so it counts the men of that squad still standing.
    /// </summary>
    static PartControl[] Men(Enemy e) { return Play.All<PartControl>().Where(p => p.Enemy == e).ToArray(); }

    [Fact]
    public void MenuShowsLastAndBestKillsAndAsksForABannerWhileAdsAreOn()
    {
        // With the ad flag 0, nothing is written in the first 1.9 seconds. The last run of 7 beats
        // the best of 5, so both labels show 7 and 7 is saved as the best. The banner is requested
        // between 1.9 and 2.1 seconds. With the flag at 1, no banner is requested within 2.5
        // seconds.
        Assert.Equal("", Play.Output(() => { Begin(1, ad: 0, last: 7, best: 5); Play.Runner("wait 1.9"); }));
        Assert.Equal(new[] { "7", "7" }, new[] { G.Last.text, G.Best.text });
        Assert.Equal(7, PlayerPrefs.GetInt("KillBest"));
        Assert.Contains("banner", Play.Output(() => Play.Runner("wait 0.2")));
        Assert.DoesNotContain("banner", Play.Output(() => { Begin(1, ad: 1); Play.Runner("wait 2.5"); }));
    }

    [Fact]
    public void StartLeadsTheFirstSoldierTowardTheFirstEnemyLine()
    {
        // With ads on, start requests the interstitial at once.
        Assert.Contains("interstitial requested", Play.Output(() => { Begin(1, ad: 0); Play.Runner("start"); }));
        Assert.True(G.music.isPlaying);
        Assert.True(G.screenAnim.IsPlaying("screen"));
        Play.Runner("wait 0.3");
        Assert.Empty(Engine.Thrown);
        Assert.False(G.GUI_menu.active);
        Assert.Equal(1, G.caunt);
        Assert.Equal("Player", G.firstSold.tag);
        Assert.True(G.firstSold.GetComponent<PartControl>().main);
        Assert.True(Lead.x > 0);
        // Counts enemies within 0.31 of the enemy line that stand more than 5 ahead of the leader;
        // four are expected.
        Assert.Equal(4, Play.All<Enemy>().Count(e => e.transform.position.x > Lead.x + 5 && System.Math.Abs(e.transform.position.x - G.field.LineEn) < 0.31));
    }

    [Fact]
    public void SwipesMoveTheTargetLaneAndTheColumnAndCameraFollowTheLeader()
    {
        // The follower trails the leader by 0.65 to 0.75, matching Part's 0.7 gap. The camera
        // follows the leader's x but keeps y 3 and z -6.5.
        Started(1, column: 2);
        Play.Runner("swipe 48");
        Assert.Equal(3.4, G.TargetY, 2);
        Play.Runner("wait 1");
        Assert.InRange(Lead.y, 3.3, 3.41);
        var follower = G.lastSold.transform.position;
        Assert.InRange(Lead.x - follower.x, 0.65, 0.75);
        Assert.InRange(follower.y, 2.45, 3.4);
        Assert.Equal(Lead.x, G.Cam_point.position.x, 0);
        Assert.Equal(new[] { 3, -6.5f }, new[] { G.Cam_point.position.y, G.Cam_point.position.z });
    }

    [Fact]
    public void SteeringStopsAtTheLaneBounds()
    {
        // Two large swipes each way clamp the target lane at 7.4 and -2.6. After 0.6 seconds the
        // leader is checked only to be between 5.69 and 6, and between 0 and 0.69.
        Started(1);
        Play.Runner("swipe 240", "swipe 240", "wait 0.6");
        Assert.Equal(7.4, G.TargetY, 2);
        Assert.InRange(Lead.y, 5.69, 6);
        Play.Runner("swipe -480", "swipe -480", "wait 0.6");
        Assert.Equal(-2.6, G.TargetY, 2);
        Assert.InRange(Lead.y, 0, 0.69);
    }

    [Fact]
    public void EnteringPartsLaysTheNextAndPassingALineBringsAFasterOne()
    {
        Started(1);
        var first = Play.All<FieldPart>().First();
        float line = G.field.LineEn, speed = G.speed;
        // Runs single frames, at most 500, until the enemy line value changes, that is until a new
        // line is laid.
        for (int f = 0; f < 500 && G.field.LineEn == line; f++) Engine.Run(1);
        Assert.True(Lead.x > line + 1);
        // Passing a line adds 0.8 divided by the old speed, so a speed of 2 becomes 2.4.
        Assert.Equal(speed + 0.8f / speed, G.speed, 4);
        // The new line holds four enemies at y 0.8, 2.4, 4.0 and 5.6, 1.6 apart.
        Assert.Equal(new[] { 0.8, 2.4, 4.0, 5.6 }, Play.All<Enemy>().Where(e => System.Math.Abs(e.transform.position.x - G.field.LineEn) < 0.31)
            .Select(e => System.Math.Round(e.transform.position.y, 1)).OrderBy(y => y));
        Assert.Equal(G.field.OldPart.transform.position.x, Play.All<FieldPart>().Max(p => p.transform.position.x));
        Play.Runner("wait 2");
        Assert.True(first == null);
    }

    [Fact]
    public void ALinesSquadsAreSizedAgainstTheColumnAndChargeOnlyWhenSmaller()
    {
        // Seed 2 and a column of 3, over twenty freshly spawned lines. Each line has four squads,
        // at least one of them no larger than the column. A squad may charge only if it is smaller
        // than the column minus caunt_SpawnCap.
        Started(2, column: 3);
        for (int i = 0; i < 20; i++)
        {
            ClearEnemies();
            Engine.Run(1);
            G.field.SpawnLine();
            var line = Play.All<Enemy>().Where(e => System.Math.Abs(e.transform.position.x - G.field.LineEn) < 0.31).ToArray();
            Assert.Equal(4, line.Length);
            Assert.Contains(line, e => e.caunt_need <= G.caunt);
            Assert.All(line, e => Assert.True(!e.attack || e.caunt_need < G.caunt - G.field.caunt_SpawnCap));
        }
    }

    [Fact]
    public void TouchingACaptiveAddsASoldierOfAnUnlockedTypeAtTheColumnsEnd()
    {
        PlayerPrefs.SetInt("sold_max", 2);
        Started(1);
        var leader = G.firstSold;
        // A captive 1.5 ahead is reached within 0.7 seconds. It is destroyed, and the new soldier
        // is linked at the column's end: it follows the leader, and the leader's Next points to
        // it.
        var captive = Ahead(G.field.SpawnCap, 1.5f);
        Play.Runner("wait 0.7");
        Assert.True(captive == null);
        Assert.Equal(2, G.caunt);
        Assert.Same(leader.transform, G.lastSold.GetComponent<PartControl>().Follow);
        Assert.Same(G.lastSold.transform, leader.GetComponent<PartControl>().Next);
        Assert.Contains(G.lastSold.name, G.sold.Take(3).Select(s => s.name));
    }

    [Fact]
    public void AColumnOfFourMeetingASquadOfThreeLosesThreeMenAndKillsThree()
    {
        Started(1, column: 4);
        // A column of 4 meets a squad of 3 two units ahead. Two frames later the leader's first
        // sprite shows its attack image. After 1.5 seconds one man is left, three kills are
        // counted and shown, and all three enemy men have stopped. Five seconds later the squad
        // object is gone.
        var squad = Squad(2, 3);
        Engine.Run(2);
        Assert.Equal("attack", G.firstSold.GetComponent<PartControl>().sold[0].sprite.name);
        Play.Runner("wait 1.5");
        Assert.Equal(1, G.caunt);
        Assert.Equal(3, G.kill);
        Assert.Equal("3", G.Text_kill.text);
        Assert.Equal(3, Men(squad).Length);
        Assert.All(Men(squad), m => Assert.True(m.stop));
        Play.Runner("wait 5");
        Assert.True(squad == null);
    }

    [Fact]
    public void AChargingSquadRunsAtTheColumnAndItsNextManChargesOn()
    {
        Started(1, column: 4);
        // A charging squad of 2 starts six ahead. Its second man moves left by more than 0.5 in
        // 0.3 seconds. Once the first man stops, the second becomes main and either keeps moving
        // left or stops within three frames. The column ends with 2 men and 2 kills.
        var squad = Squad(6, 2, attack: true);
        Engine.Run(2);
        var men = Men(squad);
        float x = men[1].transform.position.x;
        Play.Runner("wait 0.3");
        Assert.True(men[1].transform.position.x < x - 0.5);
        for (int f = 0; f < 100 && !men[0].stop; f++) Engine.Run(1);
        Assert.True(men[1].main);
        x = men[1].transform.position.x;
        Engine.Run(3);
        Assert.True(men[1].transform.position.x < x || men[1].stop);
        Play.Runner("wait 1");
        Assert.Equal(2, G.kill);
        Assert.Equal(2, G.caunt);
    }

    [Fact]
    public void WallsPushTheLeaderAside()
    {
        Started(1);
        // A wall 1 ahead and 0.4 above the leader pushes its y down to about 1.9 within 40 frames.
        Ahead(G.field.SpawnWal, 1, 0.4f);
        float lowest = Lead.y;
        for (int f = 0; f < 40; f++)
        {
            Engine.Run(1);
            lowest = System.Math.Min(lowest, Lead.y);
        }
        Assert.Equal(1.9, lowest, 1);
    }

    [Fact]
    public void WhenTheLastManDiesKillsAreKeptAndTheGameStartsAgain()
    {
        Begin(2, ad: 0, kills: 10);
        var ads = Play.Output(() =>
        {
            Play.Runner("start", "wait 0.3");
            ClearEnemies();
            Squad(1.5f, 1);
            for (int f = 0; f < 100 && !G.menu; f++) Engine.Run(1);
            Play.Runner("wait 0.6");
        });
        Assert.Equal(1, G.kill);
        Assert.True(G.menu);
        Assert.False(G.music.isPlaying);
        Assert.True(G.screenAnim.IsPlaying("end"));
        Assert.Equal(11, PlayerPrefs.GetInt("Kill"));
        Assert.Equal(1, PlayerPrefs.GetInt("KillLast"));
        var old = G;
        Assert.Contains("interstitial shown", Play.Output(() => { for (int f = 0; f < 20 && old != null; f++) Engine.Run(1); }));
        Assert.NotSame(old, G);
        Assert.StartsWith("menu, kills 0" + System.Environment.NewLine + "last 1, best 1, total kills 11", RunnerScene.Show());
    }

    [Fact]
    public void ShopShowsKillsAndTypesAndSellsTheNextTypeThenCloses()
    {
        // With 30 kills, the shop shows five type labels, a white first slot and the next four in
        // SoldColor. Buying type 1 costs 10 kills, saves sold_max 1 and Kill 20, hides its label
        // and turns slot 2 white. Escape closes the panel.
        Begin(1, kills: 30);
        var shop = RunnerScene.shop;
        Play.Runner("shop");
        Assert.True(shop.ShopPanel.active);
        Assert.Equal("30", shop.Text_kill_menu.text);
        Assert.Equal(new[] { true, true, true, true, true }, shop.text.Skip(1).Select(t => t.active));
        Assert.Equal(new[] { Color.white, shop.SoldColor, shop.SoldColor, shop.SoldColor, shop.SoldColor }, shop.store.Skip(1).Take(5).Select(s => s.color));
        Play.Runner("buy 1");
        Assert.Equal(1, G.sold_max);
        Assert.Equal(20, G.kill_totall);
        Assert.Equal(new[] { 1, 20 }, new[] { PlayerPrefs.GetInt("sold_max"), PlayerPrefs.GetInt("Kill") });
        Assert.False(shop.text[1].active);
        Assert.Equal(Color.white, shop.store[2].color);
        Play.Runner("key escape");
        Assert.False(shop.ShopPanel.active);
    }

    [Fact]
    public void BuyRefusesASkippedTypeOrTooFewKills()
    {
        Begin(1, kills: 20);
        // Type 2 is refused before type 1. Type 1 then costs 10. A second try at type 2, with 10
        // kills left, is refused too, so type 2 costs more than 10.
        Play.Runner("shop", "buy 2", "buy 1", "buy 2");
        Assert.Equal(1, G.sold_max);
        Assert.Equal(10, G.kill_totall);
        Assert.True(RunnerScene.shop.text[2].active);
        Assert.Equal(new[] { 1, 10 }, new[] { PlayerPrefs.GetInt("sold_max"), PlayerPrefs.GetInt("Kill") });
    }

    [Fact]
    public void SoundButtonMutesAndUnmutesAndShowsIt()
    {
        Begin(1);
        var button = RunnerScene.soundButton.button;
        Assert.Equal(Color.white, button.color);
        Play.Runner("sound");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(Color.gray, button.color);
        // Muting must survive a reload. The new scene's button is read again through
        // RunnerScene.soundButton and is still gray.
        Engine.Load("game");
        Assert.Equal(Color.gray, RunnerScene.soundButton.button.color);
        Play.Runner("sound");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(Color.white, RunnerScene.soundButton.button.color);
    }
}
