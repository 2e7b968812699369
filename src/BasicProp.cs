/*
 * Fades a prop's materials between opaque and see-through. setTransparent swaps each material to a
 * legacy transparent shader, sets a target alpha and passes the same state to every direct child,
 * adding this component to children that lack it. Update then steps the current alpha toward the
 * target each frame. At full opacity it puts back the shared materials saved in Awake.
 */
using UnityEngine;

public class BasicProp : MonoBehaviour {
	
	public bool removeOnCameraHit = true;
	public bool removeAtBattleArea = true;
	
	/// <summary>
	/// Shared materials captured in Awake, before any per-renderer copies are made, so they can be
	/// restored once the fade back to opaque ends.
	/// </summary>
	Material[] oldMat;
	bool isTransparent;
	
	float currAlpha;
	float targetAlpha;
	
	
	void Awake () {
		isTransparent = false;
		currAlpha = targetAlpha =1.0f;
		
		if(GetComponent<MeshRenderer>() ){
			oldMat = GetComponent<Renderer>().sharedMaterials;
		}
	}
	
	void Update () {
		
		// Alpha moves 0.05 per frame, so a fade from 1.0 to 0.1 takes about 18 frames.
		if(currAlpha != targetAlpha){
			//update back its alpha color
			if(currAlpha < targetAlpha)
				currAlpha +=0.05f;
			else
				currAlpha -=0.05f;
			
			// Snaps to the target once within one step, so float drift cannot make the value
			// overshoot and swing back and forth around the target.
			if( Mathf.Abs(currAlpha - targetAlpha) < 0.05 )
				currAlpha = targetAlpha;
			
			
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
			
			if(meshRenderer != null){
				if(currAlpha == 1.0f){
					meshRenderer.materials = oldMat;
				}
				else{
					foreach(Material mat in meshRenderer.materials){
						// Every material gets the RGB of the renderer's first shared material,
						// with only the alpha taken from the fade.
						mat.color = new Color(meshRenderer.sharedMaterial.color.r ,
						                      meshRenderer.sharedMaterial.color.g ,
						                      meshRenderer.sharedMaterial.color.b ,
						                      currAlpha
						);
					}
				}
			}
		}
	}
	
	public void setTransparent(bool transparentValue){
		// A repeated call with the same value stops here, which also stops the recursion into
		// children.
		if(isTransparent == transparentValue) return;
		
		isTransparent = transparentValue;
		
		
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if(meshRenderer != null){
			if(transparentValue) {
				targetAlpha = 0.1f;
			
				foreach(Material mat in meshRenderer.materials){
					// The "_Diffuse" texture is read before the shader swap and copied to
					// mainTexture, so the surface keeps its texture under the new shader.
					Texture texture = mat.GetTexture("_Diffuse");
					mat.shader = Shader.Find ("Legacy Shaders/Transparent/Diffuse");
					if(texture != null){
						mat.mainTexture = texture;
					}		
				}
			}else{
				targetAlpha = 1.0f;
			}
		}
		
		foreach(Transform trans in transform){
			BasicProp basicProp = trans.gameObject.GetComponent<BasicProp>();
			if(basicProp == null){
				basicProp = trans.gameObject.AddComponent<BasicProp>();
			}
			if(basicProp != null){
				basicProp.setTransparent(transparentValue);
			}
		}
	}
	
}
