/*
 * Holds a tutorial module's name in a single public string field.
 */
using UnityEngine;

namespace BravoVel.Tutorial
{
    public class Module
    {
        public string Name;
    }
}
