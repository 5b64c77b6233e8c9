// Stand-in for Unity Mod Manager (UnityModManagerNet): the mod's manifest and the entry that the loader hands to Main.Start.
using System;

namespace UnityModManagerNet
{
    public class UnityModManager
    {
        public class ModInfo
        {
            public string Id, AssemblyName, EntryMethod;
        }

        public class ModEntry
        {
            /// <summary>
            /// This logger has no members, unlike Unity Mod Manager's, which has logging methods.
            /// </summary>
            public class ModLogger { }

            public ModInfo Info;
            public string Path;
            public ModLogger Logger = new ModLogger();
            public Func<ModEntry, bool, bool> OnToggle;
        }
    }
}
