// Stand-in for UnityEngine's GUI and Gizmos (nothing is drawn; labels go to the console).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly HashSet<string> shown = new HashSet<string>();
        public static Color color = Color.white;
        // Prints each distinct text once.
        public static void Label(Rect position, string text)
        {
            if (text != null && shown.Add(text)) Console.WriteLine(text);
        }
        public static void Box(Rect position, string text) { Label(position, text); }
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
