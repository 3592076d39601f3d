// The phalanx battle's scene, built from the game's classes with the values an inspector would
// hold, and the player's commands: point N, drag A B, tap A, attack, bow, refill, recruit N.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the phalanx battle scene in code and turns the player's typed commands into clicks and
/// frames. Build creates one Control and one Map and stores them in the static control and map
/// fields, which Command, Shows, Click and Show all read afterwards, so Build must have run through
/// Engine.Load before any of them. Command first checks that the named thing is on screen. It then
/// either calls a handler through Engine.Click and runs one frame, or, for squad presses, sets
/// mouse input over a squad's screen position. Show turns the live state into text lines for the
/// host.
/// </summary>
public static class BattleScene
{
    public static Control control;
    public static Map map;

    static readonly Sprite idle = Make.Sprite("idle"), shield = Make.Sprite("shield"), strike = Make.Sprite("attack"), march = Make.Sprite("move");
    static readonly Sprite spireIcon = Make.Sprite("spire"), swordIcon = Make.Sprite("sword"), horseIcon = Make.Sprite("horse"), wonIcon = Make.Sprite("won");
    /// <summary>
    /// Order matters: recruit N is checked against Prefab_new_Player, whose entries follow this
    /// order, so 0 is horse, 1 spire, 2 sword and 3 bow.
    /// </summary>
    static readonly string[] types = { "horse", "spire", "sword", "bow" };

    public static void Build()
    {
        // Tagged MainCamera so Camera.main finds it; Click depends on this camera's position and
        // orthographicSize to place the mouse.
        Make.Obj("Main Camera", null, 0, 0, -10).AddComponent<Camera>().gameObject.tag = "MainCamera";
        var battle = Make.Obj("Battle");
        var fb = Make.Obj("fb");

        control = Make.Obj("_Control").AddComponent<Control>();
        control.isPC = true;
        control.back = true;
        control.stop = true;
        control.fullTime = 16;
        control.loop_to_new = 2;
        control.cooldown = 3;
        // Four slots, indexed by the numbers that drag and tap take; Shows treats a null slot as a
        // squad that is not on screen.
        control.Squad_Player = new falang[4];
        control.GUI_Attack = Make.Obj("cooldown bar", battle.transform).transform;
        control.Tired_GIU = Make.Hidden("tired", battle.transform);
        control.NextLvl_Gui = Make.Hidden("next stage", battle.transform);
        control.Army_Gui = Make.Hidden("army", battle.transform);
        control.BackSpriteRenderer = Make.Renderer("background", battle.transform, 0, 0, null);
        control.BackSprite = new[] { Make.Sprite("field"), Make.Sprite("hills"), Make.Sprite("shore") };
        var hit = Effect("hit");
        var die = Effect("die");
        var arrow = Arrow(hit);
        // For each of the four types, an enemy prefab (falangAI) and a player prefab (falang); all
        // of them share the same hit, die and arrow prefabs.
        control.Prefab_new = types.Select(t => Make.Prefab(Squad(t, true, hit, die, arrow))).ToArray();
        control.Prefab_new_Player = types.Select(t => Make.Prefab(Squad(t, false, hit, die, arrow))).ToArray();
        // The starting line puts sword in slot 1 at x -2.16, spire in slot 2 at -3.34 and bow in
        // slot 3 at -4.42, each about 1.1 units further left than the one before.
        string[] line = { "sword", "spire", "bow" };
        for (int slot = 1; slot <= 3; slot++)
        {
            var squad = Squad(line[slot - 1], false, hit, die, arrow);
            squad.transform.parent = battle.transform;
            squad.transform.position = new Vector3(new[] { -2.16f, -3.34f, -4.42f }[slot - 1], 0, 0);
            squad.GetComponent<falang>().SquadIndex = slot;
        }

        map = Make.Obj("Map").AddComponent<Map>();
        map.control = control;
        map.Battle = battle;
        map.fb = fb;
        map.points = new Point[3];
        for (int i = 0; i < 3; i++)
        {
            // Points sit at x -4, 0 and 4 under fb, and diff runs from 1 to 3.
            var g = Make.Obj("point " + i, fb.transform, -4 + 4 * i, 2);
            g.AddComponent<Image>();
            var p = map.points[i] = g.AddComponent<Point>();
            p.diff = i + 1;
            p.GUI_spire = spireIcon;
            p.GUI_sworld = swordIcon;
            p.GUI_horse = horseIcon;
            p.GUI_win = wonIcon;
            p.next = new Point[0];
            // Each point after the first starts hidden and is the only next of the point before
            // it, so the chain runs 0 to 1 to 2 and point 2 keeps an empty next; Command refuses
            // hidden points.
            if (i > 0)
            {
                map.points[i - 1].next = new[] { p };
                g.SetActive(false);
            }
        }
        control.map = map;
        // Hidden last, so the game begins on the map and the battle-only commands are refused
        // until Battle is activated.
        battle.SetActive(false);
    }

    static GameObject Effect(string name)
    {
        var g = Make.Obj(name);
        g.AddComponent<SpriteRenderer>();
        // Every instance of a hit or die effect carries a DelayedDestroy with wait 0.5.
        g.AddComponent<DelayedDestroy>().wait = 0.5f;
        return Make.Prefab(g);
    }

    static GameObject Arrow(GameObject hit)
    {
        var g = Make.Obj("arrows");
        Make.Box(g, 0.3f, 0.3f, 1);
        g.AddComponent<Rigidbody>();
        var p = g.AddComponent<projectile>();
        p.Speed = 0.25f;
        p.Damage = 6;
        p.Penetration = 6;
        p.Eff_hit = hit;
        // Ten arrow sprites in two rows of five, 0.1 apart; for example, i = 7 sits at (0.2, 0.1).
        p.Sprites = Enumerable.Range(0, 10).Select(i => Make.Renderer("arrow", g.transform, (i % 5) * 0.1f, (i / 5) * 0.1f, strike)).ToArray();
        return Make.Prefab(g);
    }

    // A squad: ten soldier sprites, a morale bar and a projectile point, on a tagged box.
    static GameObject Squad(string type, bool enemy, GameObject hit, GameObject die, GameObject arrow)
    {
        var g = Make.Obj(type);
        g.tag = enemy ? "Enemy" : "Player";
        Make.Box(g, 1, 1, 1);
        var men = new SpriteRenderer[10];
        for (int i = 0; i < 10; i++)
        {
            // Five columns by two rows, centred on the squad; i = 7 gives x = 2 * 0.2 - 0.4 = 0
            // and y = 1 * 0.3 - 0.15 = 0.15.
            men[i] = Make.Renderer("man", g.transform, (i % 5) * 0.2f - 0.4f, (i / 5) * 0.3f - 0.15f, idle);
            men[i].gameObject.AddComponent<Animation>();
        }
        var morale = Make.Renderer("morale", g.transform, 0, 0.7f, null);
        var point = Make.Obj("projectile point", g.transform, 0.3f, 0.5f).transform;
        // falang and falangAI hold the same fields under the same names.
        dynamic s = enemy ? (Component)g.AddComponent<falangAI>() : g.AddComponent<falang>();
        s.Heal = 10; s.Armor = 10; s.Defence = 10; s.Damage = 8; s.Penetration = 8; s.Caunt = 10;
        // Player bowmen get stop 2 and every other squad gets 1; enemies attack from 6 units
        // whatever their type, and player squads from 1.2.
        s.Speed = 2; s.stop = type == "bow" && !enemy ? 2 : 1; s.dist_attack = enemy ? 6 : 1.2f; s.Discipline = 2; s.wait_shield = 2;
        s.Squad = men; s.GUI_morale = morale; s.Prj_Point = point; s.Projectile = arrow; s.Eff_hit = hit; s.Eff_Die = die;
        s.texture_Idle = idle; s.texture_Shield = shield; s.texture_Attack = strike; s.texture_Muve = march;
        s.bowman = type == "bow"; s.sword = type == "sword"; s.spire = type == "spire"; s.horse = type == "horse";
        // Enemies are mirrored on x to face the player's line; BoxCollider.Bounds uses the
        // absolute size, so the mirrored box keeps its extent.
        if (enemy) g.transform.localScale = new Vector3(-1, 1, 1);
        else
        {
            // Only player squads get starting morale values and a green bar.
            s.Morale = 100;
            s.Morale_add = 5;
            morale.color = Color.green;
        }
        return g;
    }

    // A button or squad that is not on the screen at that moment cannot be pressed.
    public static string Command(string[] words)
    {
        // A missing or non-numeric argument reads as 0, and fractions are truncated, so tap 1.9
        // presses slot 1.
        int a = (int)Make.Number(words, 1), b = (int)Make.Number(words, 2);
        // Any word not listed here counts as shown and is then refused by the default case below.
        bool shown = words[0] switch
        {
            "point" => a >= 0 && a < map.points.Length && map.points[a].gameObject.activeInHierarchy,
            "drag" => Shows(a) && Shows(b),
            "tap" => Shows(a),
            "attack" or "bow" => map.Battle.activeInHierarchy,
            "refill" => control.Army_Gui.activeInHierarchy,
            "recruit" => control.Army_Gui.activeInHierarchy && a >= 0 && a < control.Prefab_new_Player.Length,
            _ => true
        };
        if (!shown) return Make.Refused("not on the screen", words);
        switch (words[0])
        {
            case "point": Engine.Click(() => map.MapPoint(map.points[a])); break;
            // drag and tap run their own frames inside Click, so they return without the extra
            // frame below; drag presses over slot a and releases over slot b one frame later.
            case "drag": Click(a, true); Click(b, false); return null;
            case "tap": Click(a, true); Click(a, false); return null;
            case "attack": Engine.Click(control.GUIAttack); break;
            case "bow": Engine.Click(control.GUIBow); break;
            case "refill": Engine.Click(() => control.Add(true)); break;
            case "recruit": Engine.Click(() => control.GUINew(a)); break;
            default: return Make.Refused("unknown command", words);
        }
        // One frame after the handler, so its effects show in the text the host prints next.
        Engine.Run(1);
        return null;
    }

    static bool Shows(int slot)
    {
        // Out-of-range slots such as -1 or 4 are refused here rather than throwing in Click.
        return map.Battle.activeInHierarchy && slot >= 0 && slot < control.Squad_Player.Length && control.Squad_Player[slot] != null;
    }

    // Fire1 pressed or released over the squad in the given slot, for one frame.
    static void Click(int slot, bool press)
    {
        var camera = Camera.main;
        // Converts world units to pixels, the inverse of Camera.ScreenPointToRay: a 480-pixel
        // screen with orthographicSize 5 gives 48, so a squad at x -2.16 with the camera at x 0
        // lands at 400 - 103.68 = 296.32.
        float pixels = Screen.height / (2 * camera.orthographicSize);
        var p = control.Squad_Player[slot].transform.position - camera.transform.position;
        Input.mousePosition = new Vector3(Screen.width / 2f + p.x * pixels, Screen.height / 2f + p.y * pixels, 0);
        // The flag lasts only for the frame run next, because Input.EndFrame clears it, so
        // GetButtonDown or GetButtonUp sees it once.
        Input.SetButton("Fire1", press);
        Engine.Run(1);
    }

    public static string Show()
    {
        // The stage is printed as stage_caunt stands, against a fixed total of 3.
        var lines = new List<string> { map.Battle.active ? "battle, stage " + control.stage_caunt + " of 3" : "map" };
        if (map.Battle.active)
        {
            lines.Add("you:   " + string.Join(" | ", control.Squad_Player.Where(s => s != null).Select(s =>
                s.SquadIndex + " " + s.name + " " + s.Caunt + " men, morale " + Make.F(s.Morale) + (s.shield ? ", shield" : "") + ", x " + Make.F(s.transform.position.x))));
            // Enemy entries use falangAI's squadIndex and carry no morale.
            lines.Add("enemy: " + string.Join(" | ", control.Squad_Enemy.Where(s => s != null).Select(s =>
                s.squadIndex + " " + s.name + " " + s.Caunt + " men" + (s.shield ? ", shield" : "") + ", x " + Make.F(s.transform.position.x))));
            var shows = new[] { control.Army_Gui, control.NextLvl_Gui, control.Tired_GIU }.Where(g => g.active).Select(g => g.name).ToList();
            // Listed only while attackTimer is positive, with the bar's y scale: 0.333 prints as
            // 0.33.
            if (control.attackTimer > 0) shows.Add("cooldown bar " + Make.F(control.GUI_Attack.localScale.y));
            lines.Add("shows: " + string.Join(", ", shows));
        }
        // Every point is listed with the name of the sprite its Image holds, and hidden points are
        // marked closed.
        lines.Add("points: " + string.Join(", ", map.points.Select(p => p.name + " " + p.GetComponent<Image>().sprite.name + (p.gameObject.active ? "" : " (closed)"))));
        return string.Join(Environment.NewLine, lines);
    }
}
