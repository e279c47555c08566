// Stand-in for the game program (not rebuilt): helpers of the game's simulation model.
using System;

public static class ModelUtils
{
	private static readonly Random random = new Random();

	public static float FloatRand(float min, float max)
	{
		return min + (float)random.NextDouble() * (max - min);
	}
}
