/*
 * Runs a daily-reward reveal. Each enable gives the reward blob random blob and ribbon materials,
 * hides the icon and close button, and re-enables the get-reward button. SetUp stores the
 * localized title and description and grants the reward stat at once. It must run before the
 * ShowPresent coroutine, which plays the effects, disables the button and swaps the blob for the
 * icon and those stored texts.
 */
using UnityEngine;
using System.Collections;

public class GetDailyRewardParams : MonoBehaviour {

	public UITexture icon;

	public GameObject blob;

	public RewardsScene.RewardBlob rewardBlob;

	public UILabel description;
	public UILabel awardName;

	public GameObject closeButton;

	public AudioClip confirmSfx;
	
	public GameObject fx;

	public AudioClip sfx;

	private string awardNameString;
	private string descriptionString;

	public RewardsScene.BlobMaterial[] blobMaterials;
	public Material[] ribbonMaterials;

	public DailyRewardOpenedButton getRewardButton;
	private Collider getRewardColl;

	private void OnEnable() {
		// Int Random.Range excludes its upper bound, so both arrays must be non-empty for these
		// indexes to be valid.
		int blobInd = Random.Range(0, this.blobMaterials.Length);
		int ribbonInd = Random.Range(0, this.ribbonMaterials.Length);

		rewardBlob.blobRenderer.material = blobMaterials[blobInd].blobMaterial; 
		rewardBlob.bevelRenderer.material = blobMaterials[blobInd].bevelMaterial; 
		rewardBlob.eyeLeftRenderer.material = blobMaterials[blobInd].eyeMaterial; 
		rewardBlob.eyeRightRenderer.material = blobMaterials[blobInd].eyeMaterial;
		rewardBlob.ribbonRenderer.material = this.ribbonMaterials[ribbonInd];

		icon.enabled = false;

		getRewardButton.enabled = true;
		// The collider is cached for ShowPresent to disable later. It may be missing, hence the
		// null checks.
		getRewardColl = getRewardButton.gameObject.GetComponentInChildren<Collider>();
		if(getRewardColl) {
			getRewardColl.enabled = true;
		}

		Utils.SetActiveRecursively(blob, true);
		Utils.SetActiveRecursively(closeButton, false);
		description.text = string.Empty;
		awardName.text = Localization.instance.Get("RewardScreenDescriptionAlt");


	}

	public void SetUp(UnlockRewards unlock) {
		this.icon.mainTexture = unlock.textureName;
		this.awardNameString = string.Format (Localization.instance.Get(unlock.titleText), Utils.FormatNumber(unlock.amount));
		this.descriptionString = Localization.instance.Get(unlock.descriptionText);

		// Cumulative rewards add the full amount; other rewards top the stat up to the amount.
		// Example: amount 5 with 3 held adds 2, while 6 held adds nothing.
		if(unlock.addCumulatively) {
			Statistics.GetInstance().AddAnonymousPurchaseTransaction(unlock.transactionalStat, unlock.amount);
		} else {
			long currentAmount = Statistics.GetInstance().GetTransactional(unlock.transactionalStat);
			if(currentAmount < unlock.amount) {
				Statistics.GetInstance().AddAnonymousPurchaseTransaction(unlock.transactionalStat, (int)(unlock.amount - currentAmount));
			}
		}	
	}

	public IEnumerator ShowPresent() {
		AudioDirector.GetDirector().PlayOneShot(this.confirmSfx, true);
		Object.Instantiate(this.fx, getRewardButton.transform.position, Quaternion.identity);	

		getRewardButton.enabled = false;
		if(getRewardColl) {
			getRewardColl.enabled = false;
		}

		Animation anim = blob.GetComponentInChildren<Animation>();
		// The 0.4 second pause happens only if the blob has an Animation; without one the reveal
		// is immediate.
		if(anim) {
			anim.Play("poke");
			yield return new WaitForSeconds(0.4f);	
		}

		AudioDirector.GetDirector().PlayOneShot(this.sfx, true);

		Utils.SetActiveRecursively(blob, false);
		Utils.SetActiveRecursively(closeButton, true);
		icon.enabled = true;
		description.text = this.descriptionString;
		awardName.text = this.awardNameString;
	}
}
