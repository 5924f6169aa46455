/*
 * Turns typed text commands into simulated device input on the running scene, and advances the
 * engine after each one. Launch resets the Engine, optionally points the persistent data path at a
 * folder, loads the scene and runs a first frame, then returns a Commands object. Run splits a
 * line into a verb and its argument and hands them to a helper. Helpers find objects by slash
 * path, drive UI components, report Vuforia tracking or move TouchScript gestures on the shown
 * scene; Run then runs one more frame. The quit flag is the only state, and once it is set Run
 * does nothing more.
 */
using System;
using System.Globalization;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace HKPlayer
{
    /// <summary>
    /// Runs the app from typed commands, one a line, each followed by one frame: the device's touches,
    /// camera, network and keys, as ../shared/DESIGN.md lists them.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Each command ends with one frame of this length (a thirtieth of a second), and wait
        /// counts in steps of it.
        /// </summary>
        public const float FrameTime = 1f / 30;

        /// <summary>
        /// Set only by Quit, after which Run returns false at once without running a frame.
        /// </summary>
        bool quit;

        /// <summary>Loads the scene into a new app (data folder optional) and runs its first frame.</summary>
        public static Commands Launch(string dataFolder, string titleId = HKScene.TitleId)
        {
            Engine.Reset();
            // A null folder keeps the engine's default persistent data path.
            if (dataFolder != null) Application.persistentDataPath = dataFolder;
            HKScene.Load(titleId);
            // One frame runs before the first command is read, just as every command below ends
            // with one.
            Engine.RunFrame(FrameTime);
            return new Commands();
        }

        /// <summary>Runs one command and a frame; false once the app has quit.</summary>
        public bool Run(string line)
        {
            if (quit) return false;
            // The line splits into at most two parts, so "toggle Canvas/X on" gives the verb
            // "toggle" and the argument "Canvas/X on". A blank line gives the verb "", which only
            // runs a frame.
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "": break;
                case "click": Click(argument); break;
                case "toggle": SetToggle(argument); break;
                case "type": Type(argument); break;
                case "see": Camera(argument, TrackableBehaviour.Status.TRACKED); break;
                case "lose": Camera(argument, TrackableBehaviour.Status.NO_POSE); break;
                // Taps at the fixed point (640, 400), the same centre the pinch and spin fingers
                // use.
                case "tap": ShownScene<TapGesture>()?.Tap(new Vector2(640, 400)); break;
                case "pinch":
                    // Two fingers start 200 apart at x 540 and 740 and end 200×factor apart around
                    // 640. Factor 2 ends them at 440 and 840, and 0.5 ends them at 590 and 690. An
                    // unreadable factor gives 0, so both end at 640.
                    float factor = Number(argument);
                    ShownScene<ScreenTransformGesture>()?.Move(new[] { new Vector2(540, 400), new Vector2(740, 400) }, new[] { new Vector2(640 - 100 * factor, 400), new Vector2(640 + 100 * factor, 400) });
                    break;
                // One finger drags sideways from (640, 400) by the argument in pixels; a negative
                // number drags left.
                case "spin": ShownScene<ScreenTransformGesture>()?.Move(new[] { new Vector2(640, 400) }, new[] { new Vector2(640 + Number(argument), 400) }); break;
                case "background": Engine.Pause(true); break;
                case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
                case "key":
                    // Enum.TryParse here is case-sensitive, so "Escape" matches but "escape" is
                    // reported as unknown.
                    if (Enum.TryParse(argument, out KeyCode key)) Engine.PressKey(key);
                    else Console.WriteLine("unknown key: " + argument);
                    break;
                case "wait":
                    // Counting starts at one frame because Run's closing frame adds one more.
                    // "wait 1" thus runs about 29 frames here, plus that closing one. An
                    // unreadable or zero time adds none.
                    for (float waited = FrameTime; waited < Number(argument); waited += FrameTime) Engine.RunFrame(FrameTime);
                    break;
                case "screen": PrintScreen(); break;
                // Returns before the closing frame, so no frame runs after quitting.
                case "quit": Quit(); return false;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
            Engine.RunFrame(FrameTime);
            // The scene itself can ask to quit during the frame, and that ends the run the same
            // way as the quit command.
            if (Engine.quitRequested) Quit();
            return !quit;
        }

        void Quit()
        {
            quit = true;
            Engine.Quit();
        }

        static float Number(string text)
        {
            // The parse result is ignored, so text that fails to parse yields 0. The invariant
            // culture makes "1.5" read with a dot whatever the host locale is.
            float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
            return number;
        }

        /// <summary>The object at a path of names from a root joined by '/', active or not.</summary>
        public static GameObject Find(string path)
        {
            // "Canvas/TutorialPage/CloseButton" splits into the root name "Canvas" and the rest
            // "TutorialPage/CloseButton", which Transform.Find walks level by level.
            string[] names = path.Split('/', 2);
            var root = Engine.Roots().FirstOrDefault(o => o.name == names[0]);
            // A missing root gives null, and a path of one name gives the root itself.
            var found = root == null || names.Length == 1 ? root?.transform : root.transform.Find(names[1]);
            if (found == null) Console.WriteLine("no object at " + path);
            return found?.gameObject;
        }

        static void Click(string path)
        {
            var target = Find(path);
            if (target == null) return;
            // Inactive objects refuse the click. A Button takes precedence over a Toggle, and a
            // clicked Toggle flips its state.
            if (!target.activeInHierarchy) Console.WriteLine(path + " is not active");
            else if (target.GetComponent<Button>() != null) target.GetComponent<Button>().onClick.Invoke();
            else if (target.GetComponent<Toggle>() != null) target.GetComponent<Toggle>().isOn = !target.GetComponent<Toggle>().isOn;
            else Console.WriteLine(path + " takes no click");
        }

        static void SetToggle(string argument)
        {
            // The last space separates the path from the state, so a path may contain spaces.
            // "Canvas/RegisterPage/Age/20 to 40 on" gives the path ".../20 to 40" and the state
            // "on"; anything other than exactly "on" turns the toggle off.
            int last = argument.LastIndexOf(' ');
            if (last < 0)
            {
                Console.WriteLine("toggle takes PATH on|off");
                return;
            }
            string path = argument.Substring(0, last);
            var target = Find(path);
            if (target == null) return;
            if (!target.activeInHierarchy) Console.WriteLine(path + " is not active");
            else if (target.GetComponent<Toggle>() == null) Console.WriteLine(path + " is not a toggle");
            else target.GetComponent<Toggle>().isOn = argument.Substring(last + 1) == "on";
        }

        static void Type(string argument)
        {
            // The path is the first word, so it cannot contain spaces, while the text after it
            // may. With no text given, the field is cleared.
            string[] words = argument.Split(' ', 2);
            var target = Find(words[0]);
            if (target == null) return;
            string text = words.Length > 1 ? words[1] : string.Empty;
            // An InputField takes precedence over a Text. Unlike click and toggle, inactive
            // objects are written too.
            if (target.GetComponent<InputField>() != null) target.GetComponent<InputField>().text = text;
            else if (target.GetComponent<Text>() != null) target.GetComponent<Text>().text = text;
            else Console.WriteLine(words[0] + " takes no text");
        }

        static void Camera(string target, TrackableBehaviour.Status status)
        {
            // Reports the tracking status of the named target to the scene's first
            // VuforiaBehaviour, which HKScene puts on ARCamera. see sends TRACKED and lose sends
            // NO_POSE.
            UnityEngine.Object.FindObjectOfType<VuforiaBehaviour>().ReportStatus(target, status);
        }

        static T ShownScene<T>() where T : Gesture
        {
            // FindGameObjectsWithTag returns only active objects, so the scene templates kept
            // under an inactive holder are not taken as the shown scene.
            var scene = GameObject.FindGameObjectsWithTag("augmentation").FirstOrDefault();
            var gesture = scene == null ? null : scene.GetComponent<T>();
            // The message says whether no scene was found or its gesture was missing. Callers use
            // ?. so nothing further happens.
            if (gesture == null) Console.WriteLine(scene == null ? "no scene is shown" : "the scene takes no " + typeof(T).Name);
            return gesture;
        }

        /// <summary>The active objects under each root, with their texts, toggles and sprites, and a shown scene's pose.</summary>
        static void PrintScreen()
        {
            foreach (var root in Engine.Roots()) Print(root.transform, 0);
            Console.WriteLine("AR tracker " + (TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive ? "running" : "stopped"));
        }

        static void Print(Transform item, int depth)
        {
            var go = item.gameObject;
            // The recursion stops at objects that are inactive themselves, so whole inactive
            // subtrees are left out. Trackable objects are printed only when they have children.
            if (!go.activeSelf || (go.GetComponent<TrackableBehaviour>() != null && item.childCount == 0)) return;
            // Two spaces of indent for each level of depth.
            string line = new string(' ', depth * 2) + go.name;
            if (go.GetComponent<Text>() != null) line += " \"" + go.GetComponent<Text>().text + "\"";
            if (go.GetComponent<InputField>() != null) line += " \"" + go.GetComponent<InputField>().text + "\"";
            if (go.GetComponent<Toggle>() != null) line += go.GetComponent<Toggle>().isOn ? " [on]" : " [off]";
            if (go.GetComponent<Image>() != null && go.GetComponent<Image>().sprite != null) line += " <" + go.GetComponent<Image>().sprite.name + ">";
            if (go.tag == "augmentation")
                line += string.Format(" parent={0} position={1} rotation={2} scale={3}", item.parent.name, item.localPosition, item.localEulerAngles, item.localScale);
            Console.WriteLine(line);
            // Children print in sibling order, which for HKScene's objects is their creation
            // order.
            for (int i = 0; i < item.childCount; i++) Print(item.GetChild(i), depth + 1);
        }
    }
}
