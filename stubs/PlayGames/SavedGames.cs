// Stands in for the saved games of Google Play Games (cloud saves and their picker), as a small
// working replacement kept on this machine: one file a save, <name>.sav, holding the bytes
// the game wrote, in the folder SavedGames beside the program.
//
// The picker is a dialog that waits for the player. ShowPicker(onPicked) prints the saves in one
// line, "Play Games: saved games: NAME, NAME (choose new | choose NAME | choose cancel)", and keeps
// onPicked pending. The player's "choose ..." command answers it by calling
// SavedGames.Choose(answer), answer being the text after "choose":
//   new     a new save:       onPicked(SavedGamePick.NewSave, null)
//   cancel  closes it:        onPicked(SavedGamePick.Cancel, null)
//   NAME    an existing save: onPicked(SavedGamePick.OpenSave, NAME)
// The dialog is closed before onPicked runs. Choose returns false and changes nothing when no
// picker is open or NAME is no save; the player then prints an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PlayGames
{
    public enum SavedGamePick
    {
        NewSave,
        OpenSave,
        Cancel
    }

    public static class SavedGames
    {
        private const string Extension = ".sav";

        private static Action<SavedGamePick, string> _pending;

        private static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "SavedGames");

        /// <summary>
        /// The names of the saves, sorted; none when the folder does not exist.
        /// </summary>
        public static List<string> List()
        {
            if (!Directory.Exists(Folder))
                return new List<string>();

            return Directory.GetFiles(Folder, "*" + Extension)
                .Select(Path.GetFileNameWithoutExtension)
                .OrderBy(name => name, StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// Opens the picker, in place of one still open.
        /// </summary>
        public static void ShowPicker(Action<SavedGamePick, string> onPicked)
        {
            _pending = onPicked;
            var names = List();
            Console.WriteLine("Play Games: saved games: " + (names.Count == 0 ? "none" : string.Join(", ", names))
                + " (choose new | choose NAME | choose cancel)");
        }

        public static bool Choose(string answer)
        {
            var onPicked = _pending;
            if (onPicked == null)
                return false;

            answer = answer.Trim();
            var pick = SavedGamePick.OpenSave;
            if (answer == "new")
                pick = SavedGamePick.NewSave;
            else if (answer == "cancel")
                pick = SavedGamePick.Cancel;
            else if (!List().Contains(answer))
                return false;

            _pending = null;
            onPicked(pick, pick == SavedGamePick.OpenSave ? answer : null);
            return true;
        }

        public static void Write(string name, byte[] data)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(PathOf(name), data);
            Console.WriteLine("Play Games: saved " + name);
        }

        public static byte[] Read(string name)
        {
            return File.ReadAllBytes(PathOf(name));
        }

        private static string PathOf(string name)
        {
            if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("Not a save name: " + name);

            return Path.Combine(Folder, name + Extension);
        }
    }
}
