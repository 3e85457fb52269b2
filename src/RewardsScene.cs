// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class RewardsScene : MonoBehaviour { [System.Serializable] public class RewardBlob { public Renderer blobRenderer, bevelRenderer, eyeLeftRenderer, eyeRightRenderer, ribbonRenderer; } [System.Serializable] public class BlobMaterial { public Material blobMaterial, bevelMaterial, eyeMaterial; } }
