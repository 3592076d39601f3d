// The runner's scene "game", built from the game's classes with the values an inspector would hold,
// and the player's commands: start, swipe P, shop, buy N, key escape, sound.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the runner scene in code and maps the player's commands onto button handlers, touches and
/// keys. Build fills the static game, shop and soundButton fields that Command and Show read
/// afterwards. It connects GameController, Field and ShopMenu to each other and to the shared menu
/// object. Command refuses buttons whose objects are not active in the hierarchy, calls the handler
/// through Engine.Click and then runs one frame; swipe and key escape drive Input across frames
/// themselves. Show sums up the controller, the shop, the sound and the screen animations in two
/// lines.
/// </summary>
public static class RunnerScene
{
    public static GameController game;
    public static ShopMenu shop;
    public static sound soundButton;

    static readonly Sprite run = Make.Sprite("run"), stand = Make.Sprite("stop"), guard = Make.Sprite("shield"),
        strike = Make.Sprite("attack"), ready = Make.Sprite("prepare"), dead = Make.Sprite("dead");

    public static void Build()
    {
        var gc = Make.Obj("GameController", null, 0, 2.4f, 0);
        game = gc.AddComponent<GameController>();
        game.speed = 3;
        game.TargetY = 2.4f;
        game.Cam_point = Make.Obj("Cam_point", null, 0, 3, -6.5f).transform;
        game.AdManager = Make.Obj("AdManager");
        game.AdManager.AddComponent<AdManager>();
        // Six soldier prefabs, one for each type index, each a PartControl with three sprites.
        game.sold = Enumerable.Range(0, 6).Select(i => Make.Prefab(Soldier("soldier " + i, false))).ToArray();
        game.Text_kill = Make.Obj("kills").AddComponent<Text>();
        game.GUI_menu = Make.Obj("menu");
        game.Last = Make.Obj("last", game.GUI_menu.transform).AddComponent<Text>();
        game.Best = Make.Obj("best", game.GUI_menu.transform).AddComponent<Text>();
        game.blood = new[] { "blood", "splash" }.Select(n => Make.Prefab(Make.Renderer(n, null, 0, 0, null).gameObject)).ToArray();
        game.screenAnim = Make.Obj("screen").AddComponent<Animation>();
        game.music = Make.Obj("music").AddComponent<AudioSource>();
        game.block_clip = new[] { new AudioClip { name = "block", length = 0.3f } };

        var field = game.field = Make.Obj("GameField").AddComponent<Field>();
        field.main = game;
        var part = Make.Obj("field part");
        part.AddComponent<FieldPart>();
        // A trigger box of 13.29 by 20 by 40, so overlaps with the field part arrive as OnTrigger
        // messages, not collisions.
        Make.Box(part, 13.29f, 20, 40).isTrigger = true;
        field.Part = Make.Prefab(part);
        // A live copy at y 3 with the identity rotation, while Part itself stays a prefab.
        field.OldPart = UnityEngine.Object.Instantiate(field.Part, new Vector3(0, 3, 0), new Quaternion(0, 0, 0, 1));
        var squad = Make.Obj("enemy squad");
        // An enemy squad prefab whose Start spawns its soldiers from the enemy soldier prefab.
        squad.AddComponent<Enemy>().sold = Make.Prefab(Soldier("enemy", true));
        field.SpawnEn = Make.Prefab(squad);
        // The captive and the wall are told apart by their tags, Capture and wall.
        field.SpawnCap = Make.Prefab(Thing("captive", "Capture"));
        field.SpawnWal = Make.Prefab(Thing("wall", "wall"));

        shop = Make.Obj("shop").AddComponent<ShopMenu>();
        shop.main = game;
        shop.menu = game.GUI_menu;
        shop.ShopPanel = Make.Hidden("shop panel");
        shop.Text_kill_menu = Make.Obj("shop kills", shop.ShopPanel.transform).AddComponent<Text>();
        shop.store = Enumerable.Range(0, 7).Select(i => Make.Obj("type " + i, shop.ShopPanel.transform).AddComponent<Image>()).ToArray();
        shop.text = Enumerable.Range(0, 6).Select(i => Make.Obj("cost " + i, shop.ShopPanel.transform)).ToArray();
        // Six costs; with these, buy accepts 1 to 5, and buy 0 or buy 6 is refused.
        shop.cost = new[] { 0, 10, 25, 50, 100, 200 };
        shop.SoldColor = new Color(0.2f, 0.2f, 0.2f, 1);

        // Built hidden under the menu, so it hides along with the menu; in Unity, OnEnable of a
        // behaviour added to an inactive object waits for activation, so that call already sees
        // button set.
        var button = Make.Hidden("sound", game.GUI_menu.transform);
        soundButton = button.AddComponent<sound>();
        soundButton.button = button.AddComponent<Image>();
        button.SetActive(true);
    }

    // A soldier of the column or of an enemy squad: a body with a box, an animation and three sprites.
    static GameObject Soldier(string name, bool enemy)
    {
        var g = Make.Obj(name);
        if (enemy)
        {
            g.tag = "Enemy";
            // Layer 8 marks enemies; the player soldiers' layerMask is 1 << 8 = 256, so a raycast
            // with it hits only objects on layer 8.
            g.layer = 8;
        }
        g.AddComponent<Rigidbody>();
        Make.Box(g, 0.5f, 1, 1);
        var p = g.AddComponent<PartControl>();
        p.En = enemy;
        p.Sold_Anim = g.AddComponent<Animation>();
        // Three sprites stacked 0.1 apart upward, all starting on the stop sprite.
        p.sold = Enumerable.Range(0, 3).Select(i => Make.Renderer("man", g.transform, 0, i * 0.1f, stand)).ToArray();
        p.runSP = run; p.stopSP = stand; p.sgieldSP = guard; p.attackSP = strike; p.prepareSP = ready; p.dieSP = new[] { dead };
        p.layerMask = new LayerMask { value = 1 << 8 };
        return g;
    }

    static GameObject Thing(string name, string tag)
    {
        var g = Make.Renderer(name, null, 0, 0, null).gameObject;
        g.tag = tag;
        Make.Box(g, 0.5f, 1, 1);
        return g;
    }

    // A button that is not on the screen at that moment cannot be pressed.
    public static string Command(string[] words)
    {
        // A missing or non-numeric number reads as 0, and buy 2.7 buys 2.
        int n = (int)Make.Number(words, 1);
        bool shown = words[0] switch
        {
            "start" or "shop" => game.GUI_menu.activeInHierarchy,
            "sound" => soundButton.gameObject.activeInHierarchy,
            "buy" => shop.ShopPanel.activeInHierarchy && n >= 1 && n < shop.cost.Length,
            _ => true
        };
        if (!shown) return Make.Refused("not on the screen", words);
        switch (words[0])
        {
            case "start": Engine.Click(game.ButtonStartGame); break;
            case "swipe": Swipe(Make.Number(words, 1)); break;
            case "shop": Engine.Click(shop.Open); break;
            case "buy": Engine.Click(() => shop.Buy(n)); break;
            case "key":
                // Only key escape exists; the key is held for exactly one frame and then released,
                // with no extra frame after.
                if (words.Length < 2 || words[1] != "escape") return Make.Refused("unknown command", words);
                Input.SetKey(KeyCode.Escape, true);
                Engine.Run(1);
                Input.SetKey(KeyCode.Escape, false);
                return null;
            case "sound": Engine.Click(soundButton.Sound); break;
            default: return Make.Refused("unknown command", words);
        }
        Engine.Run(1);
        return null;
    }

    // A touch that begins mid-screen, moves by the given pixels (up is +) and ends.
    static void Swipe(float pixels)
    {
        var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // Began is seen in the first frame and Moved in the second; Ended, set last, is seen in
        // the frame Command runs next, after which Input.EndFrame drops it.
        Input.SetTouch(from, TouchPhase.Began);
        Engine.Run(1);
        // Screen y grows upward, so a positive value swipes up and a negative one swipes down.
        Input.SetTouch(new Vector2(from.x, from.y + pixels), TouchPhase.Moved);
        Engine.Run(1);
        Input.SetTouch(new Vector2(from.x, from.y + pixels), TouchPhase.Ended);
    }

    public static string Show()
    {
        // The leader is used only when caunt is positive, so an empty column never touches it.
        var leader = game.firstSold;
        // Sound counts as off only when the listener volume is exactly 0, and the screen animation
        // is reported in preference to end.
        return (game.menu ? "menu" : "running") + ", kills " + game.kill
            + (game.caunt > 0 ? ", column " + game.caunt + ", leader at (" + Make.F(leader.transform.position.x) + ", " + Make.F(leader.transform.position.y) + ")" : "")
            + Environment.NewLine + "last " + game.Last.text + ", best " + game.Best.text + ", total kills " + game.kill_totall
            + ", unlocked types 0-" + game.sold_max + ", shop " + (shop.ShopPanel.active ? "open" : "closed")
            + ", sound " + (AudioListener.volume == 0 ? "off" : "on") + ", music " + (game.music.isPlaying ? "on" : "off")
            + (game.screenAnim.IsPlaying("screen") ? ", animation screen" : game.screenAnim.IsPlaying("end") ? ", animation end" : "");
    }
}
