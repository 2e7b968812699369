using UnityEngine;

public class SpraySkill : Skill {


  private float time;
  // Use this for initialization
  void Start () {
    time = 0;
  }
    

  
  // Update is called once per frame
  void Update () {	
    if(start && end) {
      time += Time.deltaTime;      
      transform.position = start.position;            
      transform.forward = end.position - start.position;

  
      // Clearing end stops all further updates and leaves the spray at its last pose.
      if(time > duration) {
        end = null;
      }
    }
  }
}
