using UnityEngine;

/// <summary>
/// A skill effect that runs from the start transform toward the end transform for duration
/// seconds. Subclasses stop by clearing end.
/// </summary>
public class Skill : MonoBehaviour {

  public Transform start;
  public Transform end;
  public float duration;
}
