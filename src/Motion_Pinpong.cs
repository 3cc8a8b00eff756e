/*
 * Animates a skinned mesh's blend shapes one at a time. Each shape's weight rises and falls along
 * half a sine wave over a random duration, scaled by a random peak, and then the next shape in
 * index order takes over.
 */
using UnityEngine;

public class Motion_Pinpong : MonoBehaviour {
  public int CurrentMotion;
  public float WeightRate;
  private float weight;
  private Mesh m;
  private SkinnedMeshRenderer smr;

  // Use this for initialization
  void Start () {
    smr = GetComponent<SkinnedMeshRenderer>();
    m = smr.sharedMesh;
    MoveSpeed = Random.Range(MinMoveSpeed, MaxMoveSpeed);
    WeightRate = Random.Range(MinWeight, MaxWeight);
  }
		
  // Update is called once per frame
  void Update () {
    weight += MoveSpeed * Time.deltaTime;
    if (weight > 1) {
      weight = 0;
      WeightRate = Random.Range(MinWeight, MaxWeight);
      MoveSpeed = Random.Range(MinMoveSpeed, MaxMoveSpeed);
      CurrentMotion = (CurrentMotion + 1) % m.blendShapeCount;
    }
    // With MoveSpeed 0.5, weight reaches 1 after 2 seconds. At weight 0.5 the sine is 1, so with
    // WeightRate 0.6 the shape peaks at 60.
    smr.SetBlendShapeWeight(CurrentMotion, Mathf.Abs(Mathf.Sin( weight * Mathf.PI ) ) * WeightRate * 100);
  }
  public float MaxMoveSpeed = 0.6f;
  public float MinMoveSpeed = 0.4f;
  private float MoveSpeed = 0.5f;
  public float MinWeight = 0.5f;
  public float MaxWeight = 0.6f;
}
