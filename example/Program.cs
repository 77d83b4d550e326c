// The start: builds the arena scene (Scene.cs), then drives the frame loop on commands, one a line,
// from the file given as argument or from standard input. See README.md for the command language.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Static entry class: Main feeds each input line to Do, and Do either drives Engine and Input or
/// calls Menu and Status, which act on the scene that Scene.Build made.
/// </summary>
public static class Program
{
    /// <summary>
    /// Returns 0 once the input runs out, and 1 at the first line whose first word Do does not
    /// know; earlier commands keep their effects.
    /// </summary>
    public static int Main(string[] args)
    {
        // With an argument, the commands come from that file; otherwise they come from standard
        // input.
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        // Seeding Unity's random generator with a fixed value before the scene is built makes runs
        // with the same commands draw the same random numbers.
        UnityEngine.Random.InitState(1);
        // The scene has to exist before the first command, since run, press, menu and status all
        // act on its objects.
        Scene.Build();
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // Words are split on spaces and tabs with empty entries dropped, so "run   5" gives
            // the two words run and 5.
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped without an echo.
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            // Each command is echoed, trimmed and prefixed by "> ", before any output it prints.
            Console.WriteLine("> " + line.Trim());
            if (!Do(w)) { Console.WriteLine("unknown command: " + line); return 1; }
        }
        return 0;
    }

    /// <summary>
    /// Runs one split command and returns false only when the first word matches no case. For key
    /// and button, a third word "up" releases and anything else or nothing presses: "key Space" and
    /// "key space down" both press, because the key name is parsed ignoring case.
    /// </summary>
    public static bool Do(string[] w)
    {
        switch (w[0])
        {
            // "run 30" passes 30 to Engine.Run, and "run" alone passes 1.
            case "run": Engine.Run(w.Length > 1 ? int.Parse(w[1]) : 1); return true;
            case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w.Length < 3 || w[2] != "up"); return true;
            case "button": Input.SetButton(w[1], w.Length < 3 || w[2] != "up"); return true;
            // The value is parsed with the invariant culture, so "axis Horizontal -0.5" reads the
            // same on any locale.
            case "axis": Input.SetAxis(w[1], float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); return true;
            case "press":
                // A false from UIEventListener.Press is only reported, so the run goes on.
                if (!UIEventListener.Press(GameObject.Find(w[1]))) Console.WriteLine("no active button " + w[1]);
                return true;
            // Everything after the object name is rejoined with single spaces, so "menu Player
            // Reset Stats" looks for the entry "Reset Stats" on the object Player.
            case "menu": Menu(w[1], string.Join(" ", w.Skip(2))); return true;
            case "status": Status(); return true;
        }
        return false;
    }

    // The editor's context menu: calls the [ContextMenu] entry of that name on the object's scripts.
    static void Menu(string objectName, string entry)
    {
        // GameObject.Find sees only active objects; with no match go is null, the loop walks an
        // empty array and control falls through to the message.
        GameObject go = GameObject.Find(objectName);
        // Public and non-public instance methods of every script are searched in component order;
        // the first method carrying a ContextMenu attribute with exactly this entry text is
        // invoked with no arguments, and the search stops there.
        foreach (MonoBehaviour mb in go ? go.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == entry)) { m.Invoke(mb, null); return; }
        Console.WriteLine("no menu entry " + entry + " on " + objectName);
    }

    /// <summary>
    /// Looks skills up by the character object's instance id and prints their class names joined by
    /// commas, with "NewSkill" cut out, so a class named NewSkillX prints as X.
    /// </summary>
    static string Skills(CharacterSystem c)
    {
        return string.Join(",", NewSkillManager.GetInst().GetSkillBaseById(c.gameObject.GetInstanceID()).Select(k => k.GetType().Name.Replace("NewSkill", "")));
    }

    // What the player sees: the character, each other character (HP, form, skills), the HUD's labels and floating texts, the ranking.
    public static void Status()
    {
        // Time.time is printed with two decimals.
        Console.WriteLine("time " + Time.time.ToString("0.00"));
        // Without a MainUI, or with its playerManager unset, pm stays null and the player lines
        // are replaced by "player none".
        PlayerManager pm = MainUI.Instance ? MainUI.Instance.playerManager : null;
        if (pm)
        {
            CharacterStatus s = pm.characterStatus;
            CharacterInventory inv = pm.inventory;
            // The weapon prints as "-" when the inventory has none, and " dead" is appended only
            // for a dead character.
            Console.WriteLine("player " + s.Name + " at " + pm.transform.position + " HP " + s.HP + "/" + s.HPmax + " Lv " + s.LEVEL
                + " EXP " + s.EXP + " Money " + inv.Money + " fury " + inv.furyValue + " weapon " + (inv.weapon != null ? inv.weapon.Name : "-")
                + (pm.character.IsDead ? " dead" : ""));
            CharacterSystem c = pm.character;
            // The speed shown is speedMulFactor × Speed + speedInc, so 1.5 × 6 + 1 prints 10.00.
            Console.WriteLine("form " + c.subAvatarNM + (c.bEnergyUpStatus ? " energy-up" : "") + (c.bFatStatus ? " bubble" : "")
                + (pm.GetComponent<DamageManager>().bInvincible ? " invincible" : "") + (c.speedFrozen ? " frozen" : "") + " speed " + (c.speedMulFactor * c.Speed + c.speedInc).ToString("0.00")
                + " skills " + Skills(c));
            // Each item prints as index x count, so two of item 3 show as 3x2; the weapon level
            // prints 0 when there is no weapon.
            Console.WriteLine("items " + string.Join(",", inv.Items.Select(i => i.Index + "x" + i.Num)) + " weapon Lv " + (inv.weapon != null ? inv.weapon.Level : 0) + " stars " + inv.currentWeaponStars);
        }
        else Console.WriteLine("player none");
        // Every active CharacterSystem other than the player's own prints as a bot, monsters
        // included; with no player, all of them do.
        foreach (CharacterSystem b in UnityEngine.Object.FindObjectsOfType<CharacterSystem>())
            if (!pm || b != pm.character)
                Console.WriteLine("bot " + b.characterStatus.Name + " at " + b.transform.position + " HP " + b.characterStatus.HP + "/" + b.characterStatus.HPmax
                    + " form " + b.subAvatarNM + (b.IsDead ? " dead" : "") + " skills " + Skills(b));
        // The UI root is looked for first under its instantiated name, then under its plain name.
        GameObject root = GameObject.Find("UI Root(Clone)") ?? GameObject.Find("UI Root");
        // Only labels with text print, and line breaks become " | " so each label stays on one
        // output line.
        if (root)
            foreach (UILabel l in root.GetComponentsInChildren<UILabel>())
                if (!string.IsNullOrEmpty(l.text)) Console.WriteLine("label " + l.name + ": " + l.text.Replace("\n", " | "));
        // Each HUDText prints one line per entry of its Showing collection.
        foreach (HUDText h in UnityEngine.Object.FindObjectsOfType<HUDText>())
            foreach (string t in h.Showing) Console.WriteLine("hud " + h.name + ": " + t);
        // Planes without a target are skipped; each other plane lists its labels as name and text
        // pairs on one line.
        foreach (PlaneController p in UnityEngine.Object.FindObjectsOfType<PlaneController>())
            if (p.target) Console.WriteLine("plane of " + p.target.name + ": " + string.Join(" ", p.GetComponentsInChildren<UILabel>().Select(l => l.name + " " + l.text)));
        // The ranking lines come from whatever CharacterArray.GetPrefixRankCast(10) returns.
        foreach (CharacterRank r in CharacterArray.GetPrefixRankCast(10))
            Console.WriteLine("rank " + r.rank + " " + r.m_name + " Lv " + r.level + " candy " + r.Score);
    }
}
