using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: builds the main scene, then reads typed commands, one a line, until the input ends.
/// What the game logs, plays and opens is printed as it happens.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame at 60 frames a second; the commands that advance time run whole frames of this
    /// length.
    /// </summary>
    const float Step = 1 / 60f;

    public static void Main()
    {
        // Numbers parse and print with a dot whatever the machine's locale; this line covers
        // threads made later, the next one the current thread.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Build is handed over under the name "Main" and also run here once for the start.
        SceneManager.Add("Main", Scene.Build);
        Scene.Build();
        string line;
        // ReadLine gives null at the end of input, which ends the loop; blank lines are skipped.
        while ((line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0) Run(line.Trim());
    }

    public static void Run(string line)
    {
        Console.WriteLine("> " + line);
        // At most three pieces, so the text of "type" keeps its spaces.
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "click":
                case "rightclick":
                    PointerEventData click = new PointerEventData { button = words[0] == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right };
                    // The path is the rest of the line, not words[1], so paths with spaces such as
                    // "Main Camera" work; every click handler on the object gets the same event.
                    foreach (IPointerClickHandler handler in Find(line.Substring(words[0].Length).Trim()).GetComponents<IPointerClickHandler>())
                        handler.OnPointerClick(click);
                    break;
                case "type":
                    InputField field = Find(words[1]).GetComponent<InputField>();
                    field.text = words.Length > 2 ? words[2] : "";
                    // Setting text does not raise onEndEdit, so it is invoked as the end of an
                    // edit would; "type Name" with no text sets an empty string.
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "tap":
                    Input.touches.Add(new Touch { position = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)) });
                    Engine.Frame(Step);
                    break;
                case "wait":
                    // Seconds become frames, rounded: "wait 0.5" runs 30 frames, "wait 0.01" one,
                    // zero or less none.
                    for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0; i--) Engine.Frame(Step);
                    break;
                case "screen":
                    foreach (var (g, path) in Active())
                        if (Describe(g) is string shown) Console.WriteLine(path + ": " + shown);
                    break;
                case "editor":
                    GUIManager.Instance.OnShowDialog<DialogDesigner>("Dialog/Designer");
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
        }
        catch (Exception e)
        {
            // A failing command prints one error line and the loop goes on with the next.
            Console.WriteLine("error: " + e.Message);
        }
    }

    /// <summary>Every active object of the scene, parents first, with its path.</summary>
    static IEnumerable<(GameObject g, string path)> Active()
    {
        IEnumerable<(GameObject, string)> Walk(Transform t, string path)
        {
            // An inactive object hides its whole subtree, since activeSelf is checked at each
            // level.
            if (!t.gameObject.activeSelf) yield break;
            yield return (t.gameObject, path);
            List<Transform> children = t.Cast<Transform>().ToList();
            foreach (Transform child in children)
            {
                List<Transform> same = children.Where(c => c.name == child.name).ToList();
                // Same-named siblings get their index among themselves: two "Lock" children become
                // Lock[0] and Lock[1]; a unique name gets none.
                string name = same.Count > 1 ? child.name + "[" + same.IndexOf(child) + "]" : child.name;
                foreach (var item in Walk(child, path + "/" + name)) yield return item;
            }
        }
        return Engine.Roots.SelectMany(root => Walk(root.transform, root.name));
    }

    /// <summary>The path ends with the pattern; a segment without [N] matches any of its same-named siblings.</summary>
    static bool Matches(string path, string pattern)
    {
        string[] have = path.Split('/'), want = pattern.Split('/');
        // Compared from the end, so a pattern longer than the path never matches.
        if (want.Length > have.Length) return false;
        for (int i = 1; i <= want.Length; i++)
        {
            string h = have[have.Length - i], w = want[want.Length - i];
            // A plain segment matches its indexed forms: "Lock" matches Lock[1], but "Lock[1]"
            // matches only Lock[1].
            if (h != w && (w.Contains('[') || h.Split('[')[0] != w)) return false;
        }
        return true;
    }

    static GameObject Find(string pattern)
    {
        // Exactly one match is required; when there are more, all their paths are listed so the
        // pattern can be lengthened.
        var found = Active().Where(a => Matches(a.path, pattern)).ToList();
        if (found.Count == 0) throw new ArgumentException("no active object at " + pattern);
        if (found.Count > 1) throw new ArgumentException("more than one object at " + pattern + ":\n  " + string.Join("\n  ", found.Select(f => f.path)));
        return found[0].g;
    }

    /// <summary>What the object shows, or null for nothing or an object placed off the screen.</summary>
    static string Describe(GameObject g)
    {
        // UI positions count from the screen centre: (0, 0) on an 800 by 600 screen is (400, 300).
        // Other objects go through the main camera. Edges count as on the screen.
        Vector3 at = g.transform is RectTransform ? g.transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f) : Camera.main.WorldToScreenPoint(g.transform.position);
        if (at.x < 0 || at.x > Screen.width || at.y < 0 || at.y > Screen.height) return null;
        List<string> parts = new List<string>();
        foreach (Component c in g.GetComponents<Component>())
            switch (c)
            {
                case Text text: parts.Add("text \"" + text.text.Replace("\n", "\\n") + "\""); break;
                case InputField field: parts.Add("input \"" + field.text + "\""); break;
                case Toggle toggle: parts.Add("toggle " + (toggle.isOn ? "on" : "off")); break;
                case Button button: parts.Add(button.interactable ? "button" : "button (not interactable)"); break;
                // Fill is shown only below 1, and "clear" only at alpha 0.
                case Image image: parts.Add("image " + Name(image.sprite) + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00") : "") + (image.color.a == 0 ? " clear" : "")); break;
                case SpriteRenderer renderer:
                    parts.Add($"sprite {Name(renderer.sprite)} at ({at.x:0}, {at.y:0}) rot {g.transform.eulerAngles.z:0}");
                    break;
            }
        return parts.Count == 0 ? null : string.Join(" | ", parts);
    }

    static string Name(Sprite sprite) => sprite == null ? "none" : sprite.name ?? $"{sprite.texture.width}x{sprite.texture.height}";
}
