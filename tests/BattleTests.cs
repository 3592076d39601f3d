/*
 * Drives the battle scene through Play. Each test builds the scene from a seed, enters a map
 * point, waits, and then reads the player and enemy squad arrays on the control object to check
 * positions, counts, flags and timers. Slot 0 of both arrays is expected to hold null, so squads
 * are read from slot 1 on. The Doomed helpers and KillEnemies set up quick kills. The tests share
 * static scene state and rely on Play's assembly attribute, which turns parallel runs off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The phalanx battle (jobs 1 to 10), through the scene the host builds and the player's commands.
public class BattleTests
{
    /// <summary>
    /// Read through BattleScene.control on every use rather than cached, so after a rebuild or
    /// reload the helpers follow whatever that field holds then.
    /// </summary>
    static Control C { get { return BattleScene.control; } }
    static falang P(int slot) { return C.Squad_Player[slot]; }
    static falangAI E(int slot) { return C.Squad_Enemy[slot]; }
    /// <summary>
    /// Skips null slots, slot 0 among them. The tests expect 40 men at a battle's start and read
    /// any lower total as proof that a strike landed.
    /// </summary>
    static int EnemyMen() { return C.Squad_Enemy.Where(e => e != null).Sum(e => e.Caunt); }

    /// <summary>
    /// The 2.5-second wait is long enough for the four enemy squads to be placed and the next-level
    /// panel to hide, as APointStartsABattle... checks.
    /// </summary>
    static void Begin(int seed)
    {
        Play.Scene("battle", BattleScene.Build, seed);
        Play.Battle("point 0", "wait 2.5");
    }

    // Every blow of ten men kills: Defence is passed by any roll, Armor and Heal by far.
    static void Doomed(falang s) { s.Defence = -1; s.Armor = 1; s.Heal = 1; }
    static void Doomed(falangAI s) { s.Defence = -1; s.Armor = 1; s.Heal = 1; }

    /// <summary>
    /// Always strikes slot 1. This works because a dead squad is taken out of the array and the
    /// line closes up, rather than leaving a null behind (see DeadSquadsLeaveNoGapInEitherLine).
    /// The loop ends when only the null slot 0 remains.
    /// </summary>
    static void KillEnemies()
    {
        while (C.Squad_Enemy.Length > 1)
        {
            Doomed(E(1));
            E(1).ApplyDamage(new Vector3(10, 10, 10));
        }
    }

    /// <summary>
    /// The icon index is the point's mod: 0 spire, 1 sword, 2 horse. With seed 3, at least one
    /// point must get a type other than 0, which catches a map where every point got the default.
    /// </summary>
    [Fact]
    public void MapGivesEveryPointARandomTypeAndShowsItsIcon()
    {
        Play.Scene("battle", BattleScene.Build, 3);
        var icons = new[] { "spire", "sword", "horse" };
        Assert.All(BattleScene.map.points, p => Assert.Equal(icons[p.mod], p.GetComponent<Image>().sprite.name));
        Assert.Contains(BattleScene.map.points, p => p.mod != 0);
    }

    /// <summary>
    /// The state is checked at two moments. Right after the point is entered, the battle panel is
    /// open, the map panel is closed and the next-level panel shows. Only after the wait are the
    /// enemies placed and that panel hidden.
    /// </summary>
    [Fact]
    public void APointStartsABattleOfFourEnemySquadsAndDrawsTheirPlan()
    {
        Play.Scene("battle", BattleScene.Build, 1);
        Play.Battle("point 0");
        Assert.True(BattleScene.map.Battle.active);
        Assert.False(BattleScene.map.fb.active);
        Assert.True(C.NextLvl_Gui.active);
        Play.Battle("wait 2.5");
        Assert.Equal(new[] { 1, 2, 3, 4 }, C.Squad_Enemy.Skip(1).Select(e => e.squadIndex));
        // The squads behind the enemy's front stand 1.1 apart: 3.1, 4.2 and 5.3.
        Assert.Equal(new[] { 3.1f, 4.2f, 5.3f }, C.Squad_Enemy.Skip(2).Select(e => e.transform.position.x));
        Assert.All(C.Squad_Enemy.Skip(1), e => Assert.StartsWith("e_", e.name));
        Assert.False(C.NextLvl_Gui.active);
        // A distinct count of 3 means the attack, defence and swap times drawn for the enemy all
        // differ from each other.
        Assert.Equal(3, new[] { C.Time_Attak_ai, C.Time_Deffece_ai, C.Time_Swich_ai }.Distinct().Count());
    }

    /// <summary>
    /// A swap exchanges the array slots and the SquadIndex values at once, while positions follow
    /// over time. After one second the squad now in slot 2 stands at -3.34 and the one in slot 1 at
    /// -2.16, 1.18 apart.
    /// </summary>
    [Fact]
    public void DraggingOneSquadOntoAnotherSwapsTheirPlaces()
    {
        Begin(1);
        falang a = P(1), b = P(2);
        Play.Battle("drag 1 2");
        Assert.Same(b, P(1));
        Assert.Same(a, P(2));
        Assert.Equal(new[] { 1, 2 }, new[] { b.SquadIndex, a.SquadIndex });
        Play.Battle("wait 1");
        Assert.Equal(-3.34, a.transform.position.x, 2);
        Assert.Equal(-2.16, b.transform.position.x, 2);
    }

    /// <summary>
    /// No wait follows the tap, so Defence must be 90 at once. Three seconds later the shields are
    /// down, Defence is back to 10 and morale has dropped from 100 to 95.
    /// </summary>
    [Fact]
    public void TappingASquadRaisesItsShieldsForAWhileAtACostOfMorale()
    {
        Play.Scene("battle", BattleScene.Build, 1);
        Play.Battle("point 0", "tap 1");
        Assert.True(P(1).shield);
        Assert.Equal(90, P(1).Defence);
        Play.Battle("wait 3");
        Assert.False(P(1).shield);
        Assert.Equal(10, P(1).Defence);
        Assert.Equal(95, P(1).Morale);
    }

    /// <summary>
    /// With seed 2, the front squad must cross x -1 toward the enemy within a second while the
    /// button's bar shrinks below 0.7. Five seconds later it is back near its slot at -2.16 and the
    /// enemy has lost men.
    /// </summary>
    [Fact]
    public void AttackButtonSendsTheFrontSquadToStrikeOnceAndWalkBack()
    {
        Begin(2);
        var front = P(1);
        Play.Battle("attack");
        Assert.True(front.attack);
        Assert.False(C.Tired_GIU.active);
        Play.Battle("wait 1");
        Assert.True(front.transform.position.x > -1);
        Assert.True(C.GUI_Attack.localScale.y < 0.7f);
        Play.Battle("wait 5");
        Assert.False(front.attack);
        Assert.Equal(-2.16, front.transform.position.x, 1);
        Assert.True(EnemyMen() < 40);
    }

    /// <summary>
    /// With morale 0 the attack is refused, the tired panel shows and a cooldown of 4.5 starts. A
    /// second press during the cooldown is refused even with full morale, and after 3 more seconds
    /// the attack goes through.
    /// </summary>
    [Fact]
    public void MoraleCheckAndCooldownsGateTheAttackButton()
    {
        Begin(1);
        C.back = false;
        P(1).Morale = 0;
        Play.Battle("attack");
        Assert.False(P(1).attack);
        Assert.True(C.Tired_GIU.active);
        Assert.Equal(4.5, C.attackTimer, 1);
        P(1).Morale = 100;
        Play.Battle("attack", "wait 1.6");
        Assert.False(P(1).attack);
        Assert.False(C.Tired_GIU.active);
        // The bar's height is the remaining cooldown divided by 3. With about 2.9 left after 1.6
        // seconds, the height is about 0.97.
        Assert.Equal(C.attackTimer / 3, C.GUI_Attack.localScale.y, 3);
        Play.Battle("wait 3", "attack");
        Assert.True(P(1).attack);
    }

    /// <summary>
    /// The arrows are found by the object name "arrows". After 1.3 seconds they are above y 2, and
    /// three seconds later the object is gone and enemy men have been lost.
    /// </summary>
    [Fact]
    public void BowButtonLoosesArrowsThatFlyUpAndDownOntoAnEnemySquad()
    {
        Begin(1);
        Play.Battle("bow", "wait 1.3");
        var arrows = GameObject.Find("arrows");
        Assert.True(arrows.transform.position.y > 2);
        Play.Battle("wait 3");
        // Uses == because a destroyed Unity object compares equal to null while the variable still
        // holds the reference; Assert.Null would not see the destruction.
        Assert.True(arrows == null);
        Assert.True(EnemyMen() < 40);
    }

    /// <summary>
    /// The three AI times are packed into one number, so one comparison shows a new plan; for
    /// example, times 3, 5 and 2 pack to 20503. Over 2000 single frames, the front enemy must have
    /// attacked, raised shields, been swapped out, and a new plan must have been drawn.
    /// </summary>
    [Fact]
    public void EnemyAttacksRaisesShieldsAndSwapsOnItsTimelineThenPlansAnew()
    {
        Begin(1);
        var front = E(1);
        var plan = C.Time_Attak_ai + C.Time_Deffece_ai * 100 + C.Time_Swich_ai * 10000;
        bool attacked = false, shielded = false, swapped = false, replanned = false;
        for (int f = 0; f < 2000; f++)
        {
            Engine.Run(1);
            attacked |= E(1).attack;
            shielded |= E(1).shield;
            swapped |= E(1) != front;
            replanned |= plan != C.Time_Attak_ai + C.Time_Deffece_ai * 100 + C.Time_Swich_ai * 10000;
        }
        Assert.True(attacked && shielded && swapped && replanned);
    }

    /// <summary>
    /// The attack time is set to 6 and the others to 0, 1.1 seconds into the battle. The enemy must
    /// still be idle after 3 more seconds and attacking 0.2 seconds later, without shields, so its
    /// wait reaches the attack time between those two checks.
    /// </summary>
    [Fact]
    public void EnemyActsWhenItsWaitReachesItsTime()
    {
        Play.Scene("battle", BattleScene.Build, 1);
        Play.Battle("point 0", "wait 1.1");
        C.Time_Attak_ai = 6;
        C.Time_Deffece_ai = C.Time_Swich_ai = 0;
        Play.Battle("wait 3");
        Assert.False(E(1).attack);
        Play.Battle("wait 0.2");
        Assert.True(E(1).attack);
        Assert.False(E(1).shield);
    }

    /// <summary>
    /// Only the front enemy is doomed, so one player attack empties it. The squad behind must take
    /// slot 1, with indexes renumbered 1 to 3 and x at 1.92.
    /// </summary>
    [Fact]
    public void ASquadWithNoMenLeftDiesAndTheSquadsBehindMoveUp()
    {
        Begin(1);
        C.back = false;
        falangAI front = E(1), second = E(2);
        Doomed(front);
        Play.Battle("attack", "wait 5");
        Assert.True(front == null);
        Assert.Same(second, E(1));
        Assert.Equal(new[] { 1, 2, 3 }, C.Squad_Enemy.Skip(1).Select(e => e.squadIndex));
        Assert.Equal(1.92, second.transform.position.x, 2);
    }

    /// <summary>
    /// The arrays shrink at the moment of death, with no null left in the middle. The survivors'
    /// indexes and positions catch up within a second.
    /// </summary>
    [Fact]
    public void DeadSquadsLeaveNoGapInEitherLine()
    {
        Begin(1);
        C.back = false;
        falang first = P(1), third = P(3);
        falangAI one = E(1), three = E(3), four = E(4);
        Doomed(P(2));
        P(2).ApplyDamage(new Vector3(10, 10, 10));
        Doomed(E(2));
        E(2).ApplyDamage(new Vector3(10, 10, 10));
        Assert.Equal(new[] { null, first, third }, C.Squad_Player);
        Assert.Equal(new[] { null, one, three, four }, C.Squad_Enemy);
        Play.Battle("wait 1");
        Assert.Equal(2, third.SquadIndex);
        Assert.Equal(-3.24, third.transform.position.x, 2);
        Assert.Equal(new[] { 2, 3 }, new[] { three.squadIndex, four.squadIndex });
        Assert.Equal(3.02, three.transform.position.x, 2);
        Doomed(first);
        first.ApplyDamage(new Vector3(10, 10, 10));
        Assert.Equal(new[] { null, third }, C.Squad_Player);
        Play.Battle("wait 1");
        Assert.Equal(1, third.SquadIndex);
        Assert.Equal(-2.06, third.transform.position.x, 2);

        // Your last squad falls to the enemy's blow: the enemy goes on with no front squad to read.
        Doomed(third);
        C.back = true;
        // Twenty seconds leave room for the enemy's timed attacks to kill the doomed squad.
        // Engine.Thrown must stay empty while the enemy goes on with no player squad left.
        Play.Battle("wait 20");
        Assert.Equal(new falang[] { null }, C.Squad_Player);
        Assert.Empty(Engine.Thrown);
    }

    /// <summary>
    /// Seed 4. With Armor and Heal at 1, only Defence saves men. With shields up, a blow kills at
    /// most 3, and each death costs 1 morale and leaves one "die" effect object. An attack lowers
    /// the shields to Defence 10, and then the same blow kills at least 5.
    /// </summary>
    [Fact]
    public void HitsKillByDefenceArmorAndHealWithShieldsHoldingMost()
    {
        Begin(4);
        C.back = false;
        var s = P(1);
        s.Armor = s.Heal = 1;
        Play.Battle("tap 1");
        s.ApplyDamage(new Vector3(10, 10, 10));
        Assert.True(s.dead <= 3);
        Assert.Equal(100 - s.dead, s.Morale);
        Assert.Equal(s.dead, Play.All<DelayedDestroy>().Count(d => d.name == "die"));
        Play.Battle("attack");
        Assert.Equal(10, s.Defence);
        s.ApplyDamage(new Vector3(10, 10, 10));
        Assert.True(s.dead >= 5);
    }

    [Fact]
    public void TypeBonusesHoldForBothSides()
    {
        // The enemy's horse beats your sword: raised blows of 12 and 13 kill every man.
        Begin(1);
        C.back = false;
        var mine = P(1);
        mine.Heal = 12; mine.Armor = 13; mine.Defence = -1;
        E(1).horse = true; E(1).sword = E(1).spire = E(1).bowman = false;
        E(1).Damage = 10; E(1).Penetration = 10;
        E(1).ControlAttack(mine.gameObject);
        Play.Battle("wait 4");
        Assert.Equal(0, mine.Caunt);

        // Your spire beats their horse; your sword is weak to it.
        foreach (var spire in new[] { true, false })
        {
            // Each pass rebuilds the battle. The enemy is marked as a horse only by its name, and
            // the player's spire or sword type is set directly. A spire expects hit and armor
            // percentages of 120 and 130 against it; a sword expects 70 and 50.
            Begin(1);
            C.back = false;
            E(1).name = "e_horse";
            P(1).spire = spire;
            P(1).sword = !spire;
            P(1).Damage = 10;
            P(1).Penetration = 10;
            Play.Battle("attack", "wait 3");
            Assert.Equal(spire ? 120 : 70, E(1).hitPercent, 3);
            Assert.Equal(spire ? 130 : 50, E(1).armorPercent, 3);
        }
    }

    /// <summary>
    /// MoraleControll(60) takes 60 off, leaving 40. The bar's height is morale divided by 100, and
    /// at 40 it is red. After 5.1 idle seconds, morale has risen by 5 to 45. MoraleControll(-20)
    /// then adds 20, giving 65, and the bar turns yellow.
    /// </summary>
    [Fact]
    public void AnIdleSquadRegainsMoraleAndItsBarShowsIt()
    {
        Begin(1);
        var s = P(3);
        s.MoraleControll(60);
        Assert.Equal(0.4f, s.GUI_morale.transform.localScale.y, 3);
        Assert.Equal(Color.red, s.GUI_morale.color);
        Play.Battle("wait 5.1");
        Assert.Equal(45, s.Morale);
        Assert.Equal(0.45f, s.GUI_morale.transform.localScale.y, 3);
        s.MoraleControll(-20);
        Assert.Equal(Color.yellow, s.GUI_morale.color);
    }

    /// <summary>
    /// The front squad is cut to 4 men, and then the stage is wiped. Refill brings it back to 10
    /// men with every man's rotation reset to identity. After 2.5 seconds stage 2 has begun with
    /// four new enemies and the army panel is closed.
    /// </summary>
    [Fact]
    public void WonStagesRefillOrRecruitUntilThePointIsWonStageAfterStage()
    {
        Begin(1);
        C.back = false;
        P(1).Caunt = 4;
        KillEnemies();
        Assert.True(C.Army_Gui.active);
        Play.Battle("wait 1.5", "refill", "tap 1");
        Assert.Equal(10, P(1).Caunt);
        Assert.All(P(1).Squad, m => Assert.Equal(new Quaternion(0, 0, 0, 1), m.transform.rotation));
        Play.Battle("wait 2.5");
        Assert.Equal(2, C.stage_caunt);
        Assert.Equal(5, C.Squad_Enemy.Length);
        Assert.False(C.Army_Gui.active);

        // At the end of stage 2, recruit 2 adds a sword squad in slot 4 at x -5.6.
        KillEnemies();
        Play.Battle("wait 1.5", "recruit 2", "wait 2.5");
        Assert.Equal(3, C.stage_caunt);
        Assert.Equal("p_sword", P(4).name);
        Assert.Equal(-5.6, P(4).transform.position.x, 2);

        // The third stage won wins the point. The battle panel closes, the map reopens, point 0
        // shows the won icon, point 1 opens and point 2 stays hidden.
        KillEnemies();
        Play.Battle("wait 1.5", "recruit 1", "wait 1.5");
        Assert.False(BattleScene.map.Battle.active);
        Assert.True(BattleScene.map.fb.active);
        Assert.Equal("won", BattleScene.map.points[0].GetComponent<Image>().sprite.name);
        Assert.True(BattleScene.map.points[1].gameObject.active);
        Assert.False(BattleScene.map.points[2].gameObject.active);

        // Entering the next point starts again at stage 1 with four enemies.
        Play.Battle("point 1", "wait 2.5");
        Assert.Equal(1, C.stage_caunt);
        Assert.Equal(5, C.Squad_Enemy.Length);
        Assert.Empty(Engine.Thrown);
    }
}
