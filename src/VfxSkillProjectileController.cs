/*
 * Moves an effect from start toward end over the inherited duration, facing along the path, while
 * the base timer handles stopping and destruction.
 */
using UnityEngine;

public class VfxSkillProjectileController : VfxSkillBase
{
  [System.NonSerialized]
  public Transform start;
  [System.NonSerialized]
  public Transform end;
  public AnimationCurve speedCurve;
  private float time;


  // Use this for initialization
  protected override void Start () {
    base.Start();
    time = 0;
  }
  

  // Update is called once per frame
  void Update () {  
    if(start && end) {
      time += Time.deltaTime;      
      // The curve maps the elapsed fraction to a fraction of the path: with duration 2 and time 1,
      // it is evaluated at 0.5.
      transform.position = (end.position - start.position) * speedCurve.Evaluate(time / duration) + start.position;
      transform.forward = end.position - start.position;
    
      if(time > duration) {
        end = null;
      }
    }
  }
}
