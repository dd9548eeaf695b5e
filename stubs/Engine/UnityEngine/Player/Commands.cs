// Stand-in for touch input: the typed commands show, type, send, drag, wait and quit, run against the live objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    internal static class Commands
    {
        internal static string Run(string commandLine)
        {
            string line = (commandLine ?? "").Trim();
            if (line.Length == 0)
            {
                return "";
            }
            string[] head = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = head.Length > 1 ? head[1].Trim() : "";
            switch (head[0])
            {
                case "show":
                    return Show(rest);
                case "type":
                    return Type(rest);
                case "send":
                    return Send(rest);
                case "drag":
                    return Drag(rest);
                case "wait":
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        return "usage: wait <seconds>";
                    }
                    Host.Wait(seconds);
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return "commands: show [path] | type <path> <text> | send <path> <Method> [arg] | drag <path> <dx> <dy> | wait <seconds> | quit";
            }
        }

        private static string Show(string path)
        {
            StringBuilder text = new StringBuilder();
            if (path.Length == 0)
            {
                foreach (GameObject root in SceneObjects.Roots())
                {
                    if (root.activeSelf)
                    {
                        Describe(root, 0, text);
                    }
                }
                return text.ToString().TrimEnd();
            }
            GameObject target = SceneObjects.FindByPath(Unquote(path), true);
            if (target == null)
            {
                return "not found: " + path;
            }
            if (!target.activeInHierarchy)
            {
                return path + " is inactive";
            }
            Describe(target, 0, text);
            return text.ToString().TrimEnd();
        }

        private static void Describe(GameObject go, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(go.name);
            int number = SceneObjects.SiblingNumber(go);
            if (number > 0)
            {
                text.Append('[').Append(number).Append(']');
            }
            foreach (Component c in go._components.ToArray())
            {
                string shown;
                try
                {
                    shown = Object.IsAlive(c) ? c.Describe() : null;
                }
                catch (Exception e)
                {
                    shown = "error " + e.Message;
                }
                if (!string.IsNullOrEmpty(shown))
                {
                    text.Append(" [").Append(c.GetType().Name).Append(": ").Append(shown).Append(']');
                }
            }
            text.Append('\n');
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Describe(child.gameObject, depth + 1, text);
                }
            }
        }

        private static string Type(string args)
        {
            if (!SplitPath(args, out GameObject target, out string text))
            {
                return Missing(args);
            }
            ITypeTarget field = target.GetComponents<Component>().OfType<ITypeTarget>().FirstOrDefault();
            if (field == null)
            {
                return "nothing to type into at " + target.name;
            }
            field.Type(Unquote(text));
            return "";
        }

        private static string Send(string args)
        {
            if (!SplitPath(args, out GameObject target, out string rest))
            {
                return Missing(args);
            }
            if (rest.Length == 0)
            {
                return "usage: send <path> <Method> [arg]";
            }
            string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string method = parts[0];
            object arg = parts.Length > 1 ? Unquote(parts[1].Trim()) : null;
            if (!target.Deliver(method, arg, true))
            {
                return $"no receiver for {method} at {target.name}";
            }
            return "";
        }

        /// <summary>
        /// A touch that presses on the object's screen point, moves by dx, dy pixels and lets go:
        /// OnMouseDown, OnMouseDrag at each step and OnMouseUp, with Input.mousePosition set, as
        /// Unity sends them to a collider under the pointer.
        /// </summary>
        private static string Drag(string args)
        {
            if (!SplitPath(args, out GameObject target, out string rest))
            {
                return Missing(args);
            }
            string[] moves = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (moves.Length != 2 || !float.TryParse(moves[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                || !float.TryParse(moves[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
            {
                return "usage: drag <path> <dx> <dy>";
            }
            // Only a Collider2D on the target itself is checked, with no raycast from the pointer,
            // while Unity sends these messages to the topmost collider under the pointer, 3D
            // colliders included.
            if (target.GetComponent<Collider2D>() == null)
            {
                return "nothing to drag at " + target.name;
            }
            Camera camera = Camera.main;
            Vector3 start = camera != null ? camera.WorldToScreenPoint(target.transform.position) : target.transform.position;
            start.z = 0f;
            // Unity's Input.mousePosition is read-only; here it is set to each point of the touch.
            Input.mousePosition = start;
            target.Deliver("OnMouseDown", null, false);
            const int steps = 4;
            for (int i = 1; i <= steps; i++)
            {
                Input.mousePosition = start + new Vector3(dx, dy, 0f) * i / steps;
                target.Deliver("OnMouseDrag", null, false);
            }
            // No OnMouseUpAsButton follows, though Unity sends it after OnMouseUp when the pointer
            // is let go over the collider it pressed.
            target.Deliver("OnMouseUp", null, false);
            return "";
        }

        /// <summary>What show answers for the path that starts the arguments: inactive, or not found.</summary>
        private static string Missing(string args)
        {
            return SplitPath(args, out _, out string rest, true)
                ? args.Substring(0, args.Length - rest.Length).Trim().Trim('"') + " is inactive"
                : "not found: " + args.Split(' ')[0];
        }

        /// <summary>Splits "path rest": a quoted path, or the longest run of words that names an active object (or any, with includeInactive).</summary>
        private static bool SplitPath(string args, out GameObject target, out string rest, bool includeInactive = false)
        {
            target = null;
            rest = "";
            if (args.StartsWith("\""))
            {
                int close = args.IndexOf('"', 1);
                if (close < 0)
                {
                    return false;
                }
                target = SceneObjects.FindByPath(args.Substring(1, close - 1), includeInactive);
                rest = args.Substring(close + 1).Trim();
                return target != null;
            }
            string[] words = args.Split(' ');
            for (int n = words.Length; n >= 1; n--)
            {
                GameObject found = SceneObjects.FindByPath(string.Join(" ", words.Take(n)), includeInactive);
                if (found != null)
                {
                    target = found;
                    rest = string.Join(" ", words.Skip(n)).Trim();
                    return true;
                }
            }
            return false;
        }

        private static string Unquote(string text)
        {
            return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
        }
    }
}
