/*
 * Each time it is enabled, dresses the reward blob in one randomly chosen blob material set and,
 * independently, one random ribbon material; both eyes take the set's eye material.
 */
using UnityEngine;

public class RandomBlobRender : MonoBehaviour
{
	public RewardsScene.RewardBlob rewardBlob;
	public RewardsScene.BlobMaterial[] blobMaterials;
	public Material[] ribbonMaterials;
		
	private void OnEnable()
	{
		// The integer Random.Range excludes its upper bound, so with three sets mat is 0, 1 or 2.
		int mat = Random.Range(0, blobMaterials.Length);
		int rib = Random.Range(0, ribbonMaterials.Length); 
		
		rewardBlob.blobRenderer.material = blobMaterials[mat].blobMaterial;
		rewardBlob.bevelRenderer.material = blobMaterials[mat].bevelMaterial;
		rewardBlob.eyeLeftRenderer.material = blobMaterials[mat].eyeMaterial;
		rewardBlob.eyeRightRenderer.material = blobMaterials[mat].eyeMaterial;
		rewardBlob.ribbonRenderer.material = ribbonMaterials[rib];
	}
}
