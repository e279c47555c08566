using UnityEngine;

namespace BravoVel
{
   public class TutorialSystem
    {
        public static TutorialSystem Instance;

        public int TutorialState;
    }
}
