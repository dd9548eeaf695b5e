/*
 * Each late frame, a projector shadow follows a container transform; the container's x scale picks
 * the shadow texture, sets the projector size and offsets the position.
 */
using UnityEngine;

public class DeckShadow:MonoBehaviour
{
  public  Texture2D[] frames;
  public  Transform transformContainer;
    
    private int frameIndex;
    private Projector projector;
    private MeshRenderer _meshRenderer;
    
    private float delta = 100f;
    
    
    
	// Use this for initialization
	void Start ()
	{
	    projector = GetComponent<Projector>();
	}
	

	void LateUpdate ()
	{
	    var xScale = transformContainer.localScale.x;
	    
		// A smaller scale picks a later frame. Scale 1 gives 0, and 0.6 gives floor(5.4) = 5. The
		// clamp means frames needs at least seven entries.
		frameIndex = Mathf.FloorToInt((1f-xScale)*13.5f);
	    frameIndex = Mathf.Clamp(frameIndex, 0, 6);
	    
	    projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
	    
	    var position = transformContainer.position;
	    position.x -= delta*(xScale - 0.547f);
	    position.y -= delta*(xScale - 0.547f);
	    position.z += 91;
	    
	    transform.position = position;
	    transform.rotation = Quaternion.Euler(0,0,transformContainer.eulerAngles.z);
	    
	    projector.orthographicSize = xScale*195;
	}
}
