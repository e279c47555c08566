/*
 * Picks added items at random in proportion to their weights.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// T for Type
public class RandomPicker<T>
{
	public List<T> objects = new List<T>();
	public List<float> weights = new List<float>();
	private float totalWeight = 0f;
	
	public RandomPicker()
	{
		
	}
	
	public void Add(T ob, float weight)
	{
		totalWeight += weight;
		objects.Add(ob);
		weights.Add(weight);
	}
	
	public T Pick()
	{
		// Weights 1 and 3 with r = 2.5: r exceeds 1, drops to 1.5, and item 1 is returned.
		float r = ModelUtils.FloatRand(0, totalWeight);
		int i = 0;
		// The last item takes what rounding leaves over.
		for ( ; i < weights.Count - 1 && r > weights[i]; r -= weights[i], i++);
		return objects[i];
	}
	
}
