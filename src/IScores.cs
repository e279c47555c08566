/*
 * Unity component that nests an empty Score class.
 */
using UnityEngine;

public class IScores : MonoBehaviour {
    public class Score{
	}
}
