using UnityEngine;

/// <summary>
/// A friend's weekly scores in a mode as bars: this week first, then the four weeks of history the
/// leaderboard keeps (the "History1".."History4" fields). Bars are scaled in height against the
/// best of the five.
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

		string historyMode = mode.Replace( "Recent", "History" );
		long[] scores = new long[ bars.Length ];
		long best = 1;
		for( int i = 0; i < bars.Length; i++ )
		{
			string field;
			if( entry != null && entry.fields.TryGetValue( ( i == 0 ) ? mode : historyMode + i, out field ) )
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
		rankLabel.text = string.Format( Localization.instance.Get( "StatsRankFormat" ), rank );
		picture.ID = fbID;
	}
}
