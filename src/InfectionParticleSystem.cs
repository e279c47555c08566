/*
 * Declares a class that has no fields or methods.
 */
using UnityEngine;

public class InfectionParticleSystem {
}
