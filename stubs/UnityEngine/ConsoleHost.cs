// Stand-in for the Unity engine (not rebuilt): the host's input and display. Commands arrive one a line; each is
// carried out between frames, and frames then run until the program settles.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class ConsoleHost
    {
        public const string Help = "commands: screens | show <path> | click <path> | rclick <path> | set <path> <value> | menu <actionType> <data> [params...] | key <KeyCode> | wait [frames] | quit";
        public static string uiRoot = "UI Root (2D)/Camera";

        /// <summary>Runs the program on commands read from input until Application.Quit or the input ends.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Settle();
            string line;
            while (!Application.quitRequested && (line = input.ReadLine()) != null)
                Execute(line, output);
        }

        /// <summary>Carries out one command, then runs frames until the program settles.</summary>
        public static void Execute(string line, TextWriter output)
        {
            string[] words = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string arg = words.Length > 1 ? words[1] : "";
            string rest = words.Length > 2 ? words[2] : "";
            string path = line.Trim().Substring(words[0].Length).Trim(); // the rest of the line, as object names hold spaces
            try
            {
                switch (words[0])
                {
                    case "screens": foreach (Transform t in Root()) output.WriteLine(t.name + (t.gameObject.activeSelf ? " shown" : "")); break;
                    case "show": Show(Lookup(path, output, false), path.Contains('/') ? path.Substring(0, path.LastIndexOf('/') + 1) : "", output); break;
                    case "click": Click(Lookup(path, output, true), -1); break;
                    case "rclick": Click(Lookup(path, output, true), -2); break;
                    case "set": // the longest start of the line that names an object is the path, as names hold spaces
                        int cut = path.Length;
                        while ((cut = path.LastIndexOf(' ', cut - 1)) > 0 && Lookup(path.Substring(0, cut), TextWriter.Null, false) == null) { }
                        Set(Lookup(cut > 0 ? path.Substring(0, cut) : arg, output, true), cut > 0 ? path.Substring(cut + 1) : rest, output); break;
                    case "menu": Menu(arg, rest, output); break;
                    case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                    case "wait": for (int i = int.TryParse(arg, out int n) ? n : 30; i > 0; i--) Engine.RunFrame(); break;
                    case "quit": Application.Quit(); break;
                    default: output.WriteLine(Help); return;
                }
            }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); } // as the engine logs a handler's, and goes on
            Settle();
        }

        /// <summary>Runs a few frames, and more while a coroutine waits on a request or a short timer.</summary>
        public static void Settle()
        {
            for (int i = 0; i < 5 && !Application.quitRequested; i++) Engine.RunFrame();
            // Frames spent waiting on a web request do not count, up to half a minute of waiting.
            for (int i = 0, waits = 0; i < 600 && Engine.busy && !Application.quitRequested; i++)
            {
                Engine.RunFrame();
                if (Engine.waitingOnRequest && waits++ < 3000) { System.Threading.Thread.Sleep(10); i--; }
            }
        }

        private static Transform Root()
        {
            GameObject root = GameObject.Find(uiRoot);
            return root == null ? new GameObject().transform : root.transform;
        }

        /// <summary>
        /// A path under the UI root's camera, a part "name#n" naming the n-th child of that name (in the order show
        /// lists them); while a modal is shown, input reaches only that modal.
        /// </summary>
        private static GameObject Lookup(string path, TextWriter output, bool input)
        {
            Transform t = Root();
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int hash = part.LastIndexOf('#');
                if (hash > 0 && int.TryParse(part.Substring(hash + 1), out int n))
                    t = t.children.Where(c => c.name == part.Substring(0, hash)).ElementAtOrDefault(n - 1);
                else
                    t = t.children.FirstOrDefault(c => c.name == part && c.gameObject.activeInHierarchy) ?? t.children.FirstOrDefault(c => c.name == part);
                if (t == null) { output.WriteLine("no object " + path); return null; }
            }
            if (input && Blocked(t, output)) return null;
            if (input && !t.gameObject.activeInHierarchy) { output.WriteLine("not shown " + path); return null; }
            return t.gameObject;
        }

        /// <summary>True, and says so, when a modal (or the terms overlay, which covers the screen) is shown and the object is not in it.</summary>
        private static bool Blocked(Transform t, TextWriter output)
        {
            Transform modal = Root().children.LastOrDefault(c => c.gameObject.activeSelf && (c.name.Contains("Modal") || c.name == "Terms_Overlay"));
            if (modal == null || t.IsChildOf(modal)) return false;
            output.WriteLine("blocked by " + modal.name);
            return true;
        }

        private static void Click(GameObject go, int touch)
        {
            if (go == null) return;
            UICamera.currentTouchID = touch;
            UICamera.hoveredObject = go;
            UICamera.selectedObject = go;
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            UICamera.currentTouchID = -1;
            // An object with a collider (a tech hex) is picked by the program's own raycast: the mouse goes onto it
            // and its button goes down there for a frame and up the next.
            Collider collider = go.GetComponents<Collider>().FirstOrDefault(c => c.enabled);
            if (collider == null) return;
            Input.mousePosition = Camera.main.WorldToScreenPoint(collider.bounds.center);
            Input.Press(touch == -1 ? KeyCode.Mouse0 : KeyCode.Mouse1);
        }

        private static void Set(GameObject go, string value, TextWriter output)
        {
            if (go == null) return;
            foreach (Component c in go.GetComponents<Component>())
            {
                PropertyInfo p = c.GetType().GetProperty("value");
                if (p == null || !p.CanWrite || !(c is UIInput || c is UIPopupList || c is UIProgressBar || c.GetType().GetField("items") != null)) continue;
                p.SetValue(c, p.PropertyType == typeof(float) ? (object)float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : value);
                if (c is UIInput input) { UIInput.current = input; EventDelegate.Execute(input.onSubmit); UIInput.current = null; }
                return;
            }
            output.WriteLine("nothing to set on " + go.name);
        }

        /// <summary>Acts as a menu item: a TabItem with the action type and data, clicked, so the program's own menu code runs.</summary>
        private static void Menu(string actionType, string data, TextWriter output)
        {
            if (Blocked(Root(), output)) return; // the menus lie behind any modal
            Type tabItem = Root().GetComponentsInChildren<MonoBehaviour>(true).Select(c => c.GetType().Assembly).Distinct()
                .Select(a => a.GetType("TabItem")).FirstOrDefault(t => t != null);
            GameObject go = new GameObject("Menu_Item");
            go.SetActive(false);
            go.transform.SetParent(Root());
            UIButton button = go.AddComponent<UIButton>();
            Component item = go.AddComponent(tabItem);
            tabItem.GetField("button").SetValue(item, button);
            SceneStandIn.Fill(item);
            FieldInfo type = tabItem.GetField("actionType");
            string[] parts = data.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            type.SetValue(item, Enum.Parse(type.FieldType, actionType, true));
            tabItem.GetField("data").SetValue(item, parts.FirstOrDefault() ?? "");
            IList dataParams = (IList)tabItem.GetField("dataParams").GetValue(item);
            foreach (string param in parts.Skip(1)) dataParams.Add(param);
            go.SetActive(true);
            Click(go, -1);
            Object.Destroy(go);
        }

        private static void Show(GameObject go, string path, TextWriter output)
        {
            if (go == null) return;
            if (!go.activeSelf) { output.WriteLine(path + go.name + " (hidden)"); return; }
            string here = path + go.name;
            string described = string.Join(", ", go.GetComponents<Component>().Select(Describe).Where(d => d != null));
            if (described.Length > 0) output.WriteLine(here + ": " + described);
            foreach (Transform child in go.transform.children.ToList()) Show(child.gameObject, here + "/", output);
        }

        private static string Describe(Component c)
        {
            switch (c)
            {
                case UILabel label: return "label \"" + label.text + "\"";
                case UIInput input: return "input \"" + input.value + "\"";
                case UIToggle toggle: return "toggle " + (toggle.value ? "on" : "off");
                case UIPopupList list: return "list [" + string.Join("|", list.items) + "] = " + list.value;
                case UIProgressBar bar: return "slider " + bar.value;
                case UIButton button: return "button " + (button.isEnabled ? "enabled" : "disabled");
            }
            FieldInfo items = c.GetType().GetField("items");
            PropertyInfo value = c.GetType().GetProperty("value");
            if (items != null && value != null && items.GetValue(c) is IEnumerable list2)
                return "list [" + string.Join("|", list2.Cast<object>()) + "] = " + value.GetValue(c);
            return null;
        }
    }
}
