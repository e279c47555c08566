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
            switch (words[0])
            {
                case "screens": foreach (Transform t in Root()) output.WriteLine(t.name + (t.gameObject.activeSelf ? " shown" : "")); break;
                case "show": Show(Lookup(arg, output, false), arg.Contains('/') ? arg.Substring(0, arg.LastIndexOf('/') + 1) : "", output); break;
                case "click": Click(Lookup(arg, output, true), -1); break;
                case "rclick": Click(Lookup(arg, output, true), -2); break;
                case "set": Set(Lookup(arg, output, true), rest, output); break;
                case "menu": Menu(arg, rest, output); break;
                case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "wait": for (int i = int.TryParse(arg, out int n) ? n : 30; i > 0; i--) Engine.RunFrame(); break;
                case "quit": Application.Quit(); break;
                default: output.WriteLine(Help); return;
            }
            Settle();
        }

        /// <summary>Runs a few frames, and more while a coroutine waits on a request or a short timer.</summary>
        public static void Settle()
        {
            for (int i = 0; i < 5 && !Application.quitRequested; i++) Engine.RunFrame();
            for (int i = 0; i < 600 && Engine.busy && !Application.quitRequested; i++)
            {
                Engine.RunFrame();
                if (Engine.waitingOnRequest) System.Threading.Thread.Sleep(5);
            }
        }

        private static Transform Root()
        {
            GameObject root = GameObject.Find(uiRoot);
            return root == null ? new GameObject().transform : root.transform;
        }

        /// <summary>A path under the UI root's camera; while a modal is shown, input reaches only that modal.</summary>
        private static GameObject Lookup(string path, TextWriter output, bool input)
        {
            Transform t = Root();
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                t = t.children.FirstOrDefault(c => c.name == part && c.gameObject.activeInHierarchy) ?? t.children.FirstOrDefault(c => c.name == part);
                if (t == null) { output.WriteLine("no object " + path); return null; }
            }
            Transform modal = Root().children.LastOrDefault(c => c.gameObject.activeSelf && (c.name.Contains("Modal") || c.name == "Blocker_Modal"));
            if (input && modal != null && !t.IsChildOf(modal)) { output.WriteLine("blocked by " + modal.name); return null; }
            if (input && !t.gameObject.activeInHierarchy) { output.WriteLine("not shown " + path); return null; }
            return t.gameObject;
        }

        private static void Click(GameObject go, int touch)
        {
            if (go == null) return;
            UICamera.currentTouchID = touch;
            UICamera.hoveredObject = go;
            UICamera.selectedObject = go;
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            UICamera.currentTouchID = -1;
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
            Type tabItem = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("TabItem")).FirstOrDefault(t => t != null);
            GameObject go = new GameObject("Menu_Item");
            go.SetActive(false);
            go.transform.SetParent(Root());
            go.AddComponent<UIButton>();
            Component item = go.AddComponent(tabItem);
            SceneStandIn.Fill(item);
            FieldInfo type = tabItem.GetField("actionType");
            string[] parts = data.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            type.SetValue(item, Enum.Parse(type.FieldType, actionType, true));
            tabItem.GetField("data").SetValue(item, parts.FirstOrDefault() ?? "");
            ((IList)tabItem.GetField("dataParams").GetValue(item)).GetType().GetMethod("AddRange").Invoke(tabItem.GetField("dataParams").GetValue(item), new object[] { parts.Skip(1).ToList() });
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
