/*
 * Drives the game's scenes from standard input. It registers the scene builders and loads the
 * scene named by the first argument, or Intro when there is none. Each non-blank line then goes to
 * Command and is followed by a Status line. Command turns its first word into Engine frames, Input
 * touches or direct calls on components that Find locates in the open scene. Status reads the
 * statics of AudioManager, GameController, SlidingPlayer and InfiniteSlide, plus components found
 * through Engine.Objects, and joins them with " | ".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays the host's part for the game's scripts. It registers the scenes, loads the first
/// one, then turns each command into frames, touches and button presses and prints a status line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.Load(args.Length > 0 ? args[0] : "Intro");
        Console.WriteLine(Status());
        // The loop ends when ReadLine returns null at the end of input. Blank lines run no frame
        // and print nothing.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim().Length > 0)
            {
                // Only the three exception types below are reported, with a "?" line, and the loop
                // goes on. Any other exception ends the program, and a failed command prints no
                // status.
                try
                {
                    Command(line.Trim());
                    Console.WriteLine(Status());
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + e.Message);
                }
            }
        }
    }

    /// <summary>Carries out one command: wait S, tap, hold S, click NAME [VALUE] or type TEXT.</summary>
    public static void Command(string line)
    {
        // Splitting into at most two parts keeps everything after the first space in rest, so
        // "type AB C" enters "AB C".
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // wait returns before the release frame at the end, so "wait 0.5" runs exactly
                // Math.Round(0.5 * 60) = 30 frames.
                Engine.Run(Number(rest));
                return;
            case "tap":
                // A tap spends two frames: one with the touch begun here, then the release and the
                // frame after the switch.
                Input.BeginTouch();
                Engine.Frame();
                break;
            case "hold":
                Input.BeginTouch();
                // "hold 1" keeps the touch down for 60 frames before the shared release frame.
                Engine.Run(Number(rest));
                break;
            case "click":
                // The value is the second word, as in "click Volume 0.3"; any third word is
                // ignored.
                string[] control = rest.Split(' ');
                Click(control[0], control.Length > 1 ? control[1] : "");
                break;
            case "type":
                // Takes the last enabled InputField on an active object, in Engine.Objects order.
                // A disabled field, such as the game-over entry that Scenes builds disabled, is
                // not found.
                InputField field = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<InputField>()).LastOrDefault(f => f != null && f.enabled);
                if (field == null)
                {
                    throw new InvalidOperationException("no entry field on screen");
                }
                field.text = rest;
                // Raising onEndEdit with the new text stands for the player finishing the entry,
                // so the listeners that Scenes hooks to it run here.
                field.onEndEdit.Invoke(field.text);
                break;
            default:
                throw new InvalidOperationException("commands: wait S, tap, hold S, click NAME [VALUE], type TEXT");
        }
        // Every command except wait ends here: any touch is released and one more frame runs, so
        // Status shows the result.
        Input.EndTouch();
        Engine.Frame();
    }

    /// <summary>Calls the project's method as the named button or slider of the open scene would.</summary>
    static void Click(string name, string value)
    {
        // The five menu buttons differ only in the HUDController method name, which is passed as a
        // string to EnableOnDelay. Any other name maps to null and goes on to the switch below.
        string menu = name switch
        {
            "Options" => "EnableOptionsMenu",
            "Sound" => "EnableSoundMenu",
            "Credits" => "EnableCreditsMenu",
            "Scores" => "EnableHighScoreMenu",
            "Back" => "EnableMainMenu",
            _ => null
        };
        if (menu != null)
        {
            HUDController hud = Find<HUDController>();
            hud.PlayButtonFX();
            hud.DisableAllUI();
            hud.EnableOnDelay(menu);
            if (name == "Back")
            {
                // Back also calls Activate on the first DeactivateObject found, which in MainMenu
                // is the one on the logo.
                Find<DeactivateObject>().Activate();
            }
            return;
        }
        switch (name)
        {
            case "Play":
                Find<HUDController>().PlayButtonFX();
                // Find takes the first LoadScene in the scene. Scenes gives MainMenu only the Play
                // button's LoadScene and Game only the Menu button's.
                Find<LoadScene>().Load();
                break;
            case "Menu":
                Find<LoadScene>().Load();
                break;
            case "SoundOn":
                Find<SoundLevel>().SoundEnabled();
                break;
            case "SoundOff":
                Find<SoundLevel>().SoundDisabled();
                break;
            case "Volume":
                Slider slider = Find<SoundLevel>().soundSlider;
                // The throw expression refuses a value while the slider is not interactable.
                // Otherwise the parsed number is assigned, so "click Volume 0.3" sets 0.3.
                slider.value = slider.interactable ? Number(value) : throw new InvalidOperationException("the slider is greyed out");
                break;
            case "Quality":
                // int.Parse uses the current culture and throws FormatException on text such as
                // "2.5", which Main reports.
                Find<OptionController>().SetGraphicsLevel(int.Parse(value));
                break;
            case "Pause":
            case "Resume":
                // Pause and Resume share one call and differ only in the flag, which is true for
                // Pause.
                Find<OptionController>().PauseGame(name == "Pause");
                break;
            case "Restart":
                Find<GameController>().Restart();
                break;
            default:
                throw new InvalidOperationException("no control " + name);
        }
    }

    static float Number(string text)
    {
        // The invariant culture makes "0.5" parse the same on any machine locale. Text that is not
        // a number throws FormatException.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static T Find<T>() where T : Component
    {
        // Engine.Objects also lists inactive objects, so a component on a hidden panel is still
        // found. The first match wins, and finding none throws InvalidOperationException.
        return Engine.Objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null) ?? throw new InvalidOperationException("no " + typeof(T).Name + " in this scene");
    }

    /// <summary>One line: the scene, the music playing and the open scene's figures.</summary>
    public static string Status()
    {
        List<string> parts = new List<string> { SceneManager.GetActiveScene().name };
        AudioManager audio = AudioManager.controller;
        if (audio != null)
        {
            // Only these four sources count as music. If several are playing, the one earliest in
            // this array is named.
            AudioSource music = new[] { audio.mainMenu, audio.inGame, audio.HighScore, audio.DeathSound }.FirstOrDefault(s => s.isPlaying);
            parts.Add("music " + (music == null ? "none" : music.clip.name));
        }
        HUDController hud = Engine.Objects.Select(g => g.GetComponent<HUDController>()).FirstOrDefault(c => c != null);
        if (hud != null)
        {
            // Null panels are skipped because Game sets only highscoreMenu. The names printed are
            // those given in Scenes, such as "Main Menu".
            string[] open = new[] { hud.mainMenu, hud.optionsMenu, hud.soundMenu, hud.creditsMenu, hud.highscoreMenu }.Where(p => p != null && p.activeInHierarchy).Select(p => p.name).ToArray();
            parts.Add("panels " + (open.Length == 0 ? "none" : string.Join(", ", open)));
        }
        parts.Add("volume " + AudioListener.volume.ToString("0.00", CultureInfo.InvariantCulture));
        parts.Add("quality " + QualitySettings.GetQualityLevel());
        ScoreRowController[] rows = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<ScoreRowController>()).Where(r => r != null).ToArray();
        if (rows.Length > 0)
        {
            // Each row shows its position label, its score, and the typed initials if there are
            // any, otherwise the stored ones.
            parts.Add("table " + string.Join(", ", rows.Select(r => r.GetComponent<Text>().text + " " + r.ScoreField.text + " " + (r.InitialInputField.text != "" ? r.InitialInputField.text : r.InitialsField.text))));
        }
        SlidingPlayer player = SlidingPlayer.player;
        // Game figures appear only when both GameController.controller and SlidingPlayer.player
        // are set. The hearts figure counts the heart objects that are active at this moment.
        if (GameController.controller != null && player != null)
        {
            parts.Add("score " + GameController.controller.currentScore);
            parts.Add("best " + GameController.controller.highScoreText.text);
            parts.Add("level " + InfiniteSlide.slide.level);
            parts.Add("speed " + player.movespeed.ToString("0.0", CultureInfo.InvariantCulture));
            parts.Add("hearts " + player.HPController.hearts.Count(h => h.activeSelf));
            parts.Add("grounded " + (player.grounded ? "yes" : "no"));
            parts.Add("state " + player.GetComponent<Animator>().state);
        }
        return string.Join(" | ", parts);
    }
}
