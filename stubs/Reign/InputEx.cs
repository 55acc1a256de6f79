// Stand-in for the plug-in's gamepad input: the host (the gamepad) sets the buttons held and the
// analog values, and InputEx reports them as the demo shows them.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Reign
{
    public static class InputEx
    {
        static readonly string[] analogNames = { "LeftX", "LeftY", "RightX", "RightY", "LeftTrigger", "RightTrigger" };
        static readonly List<string> held = new List<string>();
        static readonly Dictionary<string, float> analogs = new Dictionary<string, float>();

        /// <summary>Host: an analog takes the value; a button is held while the value is not 0.</summary>
        public static void Set(string name, float value)
        {
            if (analogNames.Contains(name)) analogs[name] = value;
            else if (value == 0) held.Remove(name);
            else if (!held.Contains(name)) held.Add(name);
        }

        public static string LogButtons()
        {
            return held.Count == 0 ? null : "Buttons: " + string.Join(", ", held);
        }

        public static string LogAnalogs()
        {
            var moved = analogNames.Where(n => analogs.TryGetValue(n, out var v) && (v >= 0.1f || v <= -0.1f))
                .Select(n => n + "=" + analogs[n].ToString("0.00", CultureInfo.InvariantCulture)).ToList();
            return moved.Count == 0 ? null : "Analogs: " + string.Join(", ", moved);
        }
    }
}
