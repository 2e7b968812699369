/*
 * One argument of a story step: unitType picks the single value field StoryManager reads, and the
 * other value fields are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StoryObjectParameter {
	public enum ParameterUnit {
		Bool,
		String,
		Int,
		Float,
		Vector2,
		Vector3,
		GameObject,
		DialogObject,
		AudioClip,
		Curve
	}
	public string Name;
	public bool boolValue;
	public string strValue;
	public int intValue;
	public float floatValue;
	public Vector2 vector2Value;
	public Vector3 vector3Value;
	public GameObject objectValue;
	public SODialog dialogValue;
	public AudioClip audioValue;
	public AnimationCurve curveValue;
	public ParameterUnit unitType;

	public static int GetParameterUnit( Type datatype ) {
		// The map is rebuilt on each call, and lookup is by exact type, so subclasses or unlisted
		// types throw KeyNotFoundException.
		Dictionary< Type, ParameterUnit > PropertyMapping = new Dictionary< Type, ParameterUnit >();
		PropertyMapping.Add(typeof(bool), ParameterUnit.Bool);
		PropertyMapping.Add(typeof(string), ParameterUnit.String);
		PropertyMapping.Add(typeof(int), ParameterUnit.Int);
		PropertyMapping.Add(typeof(float), ParameterUnit.Float);
		PropertyMapping.Add(typeof(Vector2), ParameterUnit.Vector2);
		PropertyMapping.Add(typeof(Vector3), ParameterUnit.Vector3);
		PropertyMapping.Add(typeof(GameObject), ParameterUnit.GameObject);
		PropertyMapping.Add(typeof(SODialog), ParameterUnit.DialogObject);
		PropertyMapping.Add(typeof(AudioClip), ParameterUnit.AudioClip);
		PropertyMapping.Add(typeof(AnimationCurve), ParameterUnit.Curve);
		// Returns the enum's declaration index; for example, typeof(float) gives Float, which is 3
		// after Bool, String and Int.
		return (int)PropertyMapping[datatype];
	}
}
