/*
 * Adds LINQ-style extensions for shuffling, iterating and picking random elements, using Unity's
 * random generator.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public static class EnumerableExtensions
{
	public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
	{
		// The null check runs here, outside the iterator, so a null source fails at the call
		// rather than on first enumeration.
		if (source == null) throw new ArgumentNullException("source");
		
		return ShuffleIterator(source);
	}
	
	private static IEnumerable<T> ShuffleIterator<T>(
		this IEnumerable<T> source)
	{
		var buffer = source.ToList();
		for (int i = 0; i < buffer.Count; i++)
		{
			// Partial Fisher-Yates: pick from the unvisited tail, yield it, then copy element i
			// into the freed slot so it can still be picked.
			int j = UnityEngine.Random.Range(i, buffer.Count);
			yield return buffer[j];
			
			buffer[j] = buffer[i];
		}
	}
	
	public static void ForEach<T>(this IEnumerable<T> source, 
	                              Action<T> action)
	{
		if (source == null) throw new ArgumentNullException("source");
		
		foreach (var item in source)
			action(item);
	}
	
	public static T Random<T>(this IEnumerable<T> source)
	{
		if (source == null) throw new ArgumentNullException("source");

		int count = source.Count();
		
		//reason to avoid Random.Range(0, 0)
		if(count == 0)
			return default(T); 

		return source.ElementAtOrDefault(
			UnityEngine.Random.Range(0, count));
	}
	
	public static IEnumerable<T> Random<T>(this IEnumerable<T> source, 
	                                       int count)
	{
		if (source == null) throw new ArgumentNullException("source");
		
		// Shuffles the whole source lazily and stops after count items. Fewer items are returned
		// if the source is shorter.
		return source.Shuffle().Take(count);
	}
}
