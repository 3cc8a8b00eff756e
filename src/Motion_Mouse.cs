/*
 * Animates a SkinnedMeshRenderer's blend shapes one at a time. Each shape rises and falls as
 * |sin(weight·π)| up to WeightRate×100 before the next one starts. Speed and peak are redrawn at
 * random for every shape.
 */
using UnityEngine;

public class Motion_Mouse : MonoBehaviour {
	public float MaxMoveSpeed = 0.6f;
	public float MinMoveSpeed = 0.4f;
    private float MoveSpeed = 0.5f;
	public float MinWeight = 0.5f;
	public float MaxWeight = 0.6f;
    private float weight;
	public int CurrentMotion;  
	public float WeightRate;

	Mesh m;
	SkinnedMeshRenderer smr;

    void Start () {
		smr = this.GetComponent<SkinnedMeshRenderer>();
		m = smr.sharedMesh;
		MoveSpeed = Random.Range(MinMoveSpeed,MaxMoveSpeed);
		WeightRate = Random.Range(MinWeight,MaxWeight);
	}
	
	void Update () {
		// MoveSpeed 0.5 gives 2 s per shape. At weight 0.5 the sine peaks, so a WeightRate of 0.55
		// gives a weight of 55.
		weight += MoveSpeed*Time.deltaTime;
		if(weight > 1){
			weight = 0;
			WeightRate = Random.Range(MinWeight,MaxWeight);
			MoveSpeed = Random.Range(MinMoveSpeed,MaxMoveSpeed);
			// Moves to the next shape and wraps to shape 0 after the last.
			CurrentMotion = (CurrentMotion+1)%m.blendShapeCount;
		}
		smr.SetBlendShapeWeight(CurrentMotion,Mathf.Abs(Mathf.Sin(weight*Mathf.PI))*WeightRate*100);
    }
}
