using UnityEngine;

/// <summary>
/// Repairs achievement transactions missing from older saves, then stamps the save with the current
/// version.
/// </summary>
public class VersionHacksManager : MonoBehaviour
{
	[System.Serializable()]
	public class ExpectedTransactionValue
	{
		public TransactionalNames	transaction;
		public int					expectedValue;
	}

	[System.Serializable()]
	public class SyncBoolAndTransaction
	{
		public BooleanStore.BooleanName	boolName;
		public TransactionalNames		transaction;
		public int						expectedValue;

		public ExpectedTransactionValue[]	relatedTransactions;
	}

	public SyncBoolAndTransaction[]	onePointSixHacks;

	static private VersionHacksManager instance = null;

	static public VersionHacksManager GetInstance()
	{
		return (instance);
	}

	private void Awake()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");

		instance = this;
	}

	/// <summary>
	/// The 1.6 pass must run before the version is recorded, because its &lt;= 7 check reads the
	/// version from the last save.
	/// </summary>
	public void ApplyHacks()
	{
		ApplyOnePointSixHacks();

		// HACK: add version for all duplicate stats
		Statistics.GetInstance().RecordHighest(StatNames.Version, VersionManager.GetInstance().Version);
	}

	void ApplyOnePointSixHacks()
	{
		Logger.Log("Applying 1.6 hacks");

		// An entry is left alone when its flag is false or its transaction is already non-zero.
		for (int index = 0; index < onePointSixHacks.Length; index++)
		{
			// sync the missing transaction with the old version's achievement
			if (BooleanStore.GetInstance().Get(onePointSixHacks[index].boolName))
			{
				// only auto fix achievements if their transactional values are 0 and the user has earned something in the old version
				if (Statistics.GetInstance().GetTransactional(onePointSixHacks[index].transaction) == 0)
				{
					Logger.Log("Fixing " + onePointSixHacks[index].transaction + " because " + onePointSixHacks[index].boolName);
					Statistics.GetInstance().AddAnonymousPurchaseTransaction(onePointSixHacks[index].transaction, onePointSixHacks[index].expectedValue);

					// since the ios version was first, there were some version where only ios had achievements
					// so hack those numbers in if last saved version was <= 7
					if (Statistics.GetInstance().GetLong(StatNames.Version) <= 7)
					{
						// Each related transaction is filled only if it is still zero on its own.
						for (int trans = 0; trans < onePointSixHacks[index].relatedTransactions.Length; trans++)
						{
							ExpectedTransactionValue transValue = onePointSixHacks[index].relatedTransactions[trans];
							if (Statistics.GetInstance().GetTransactional(transValue.transaction) == 0)
							{
								Logger.Log("   Added " + transValue.transaction);
								Statistics.GetInstance().AddAnonymousPurchaseTransaction(transValue.transaction, transValue.expectedValue);
							}
						}
					}
				}
			}
		}
	}
}
