/*
 * Holds a static shared-instance slot and a public integer tutorial state, plus a static check on
 * whether a named module section is complete.
 */
using UnityEngine;

namespace BravoVel
{
   public class TutorialSystem
    {
        public static TutorialSystem Instance;

        public int TutorialState;

        public static bool IsModuleSectionComplete(string section)
        {
            throw new System.NotImplementedException();
        }
    }
}
