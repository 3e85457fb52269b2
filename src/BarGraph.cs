using UnityEngine;

/// <summary>
/// A friend's weekly scores in a mode as bars: this week first, then the four weeks of history the
/// leaderboard keeps (the "History1".."History4" fields). Bars are scaled in height against the
/// best of the five. The player's own rank and weeks are read from the stats, where they are kept.
/// </summary>
public class BarGraph : MonoBehaviour
{
	public Transform[] bars;
	public UILabel[] barLabels;
	public float maxBarHeight = 100.0f;
	public UILabel nameLabel;
	public UILabel rankLabel;
	public ProfilePicture picture;

	public void Setup( string userID, string mode, long rank, string fbID )
	{
		LeaderboardManager.Entry entry;
		LeaderboardManager.GetInstance().GetLeaderboard( mode ).TryGetValue( userID, out entry );
		Statistics stats = Statistics.GetInstance();
		bool own = entry != null && entry.isLocalPlayer;
		// A score from before this week's term counts as none this week, as in FriendsList.
		string field;
		long timestamp = 0;
		if( entry != null && entry.fields.TryGetValue( mode + "Timestamp", out field ) )
		{
			long.TryParse( field, out timestamp );
		}
		bool oldScore = timestamp != 0 && timestamp < LeaderboardManager.CurrentTermStart();

		string historyMode = mode.Replace( "Recent", "History" );
		long[] scores = new long[ bars.Length ];
		long best = 1;
		for( int i = 0; i < bars.Length; i++ )
		{
			string key = ( i == 0 ) ? mode : historyMode + i;
			if( own )
			{
				scores[i] = stats.GetLongByString( key );
			}
			else if( entry != null && !( i == 0 && oldScore ) && entry.fields.TryGetValue( key, out field ) )
			{
				long.TryParse( field, out scores[i] );
			}
			best = System.Math.Max( best, scores[i] );
		}

		for( int i = 0; i < bars.Length; i++ )
		{
			Vector3 scale = bars[i].localScale;
			bars[i].localScale = new Vector3( scale.x, maxBarHeight * scores[i] / best, scale.z );
			barLabels[i].text = Utils.FormatNumber( scores[i] );
		}

		nameLabel.text = ( entry != null ) ? entry.name : string.Empty;
		rankLabel.text = string.Format( Localization.instance.Get( "StatsRankFormat" ), own ? stats.GetLong( StatNames.GameRank ) : rank );
		picture.ID = fbID;
	}
}
