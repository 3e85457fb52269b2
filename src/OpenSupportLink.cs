/*
 * When clicked, it opens a support web page in the system browser. The user ID, app version,
 * device, OS, graphics name, locale and quality data go along as query parameters.
 */
using UnityEngine;

public class OpenSupportLink : MonoBehaviour
{
	public BackendInterface backend;
	
	void OnClick()
	{
		// Clicks refused by the focus manager do nothing, so a blocked button never opens the
		// page.
		if(!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
		{
			return;
		}
		
		string versionName=VersionManager.GetInstance().VersionName;
		string versionNumber=VersionManager.GetInstance().VersionString;
		string hardwareModel=SystemInfo.deviceModel;
		string operatingSystem=SystemInfo.operatingSystem;
		string graphics=SystemInfo.graphicsDeviceName;

		string locale=ExternalInterface.Instance.GetLocale();
		string quality=QualityControlManager.GetInstance().Quality.ToString();
		double fpsMean = 0.0;
		double fpsDeviation = 0.0;
		string qualitySample = null;
		// The frame-rate sample is only sent when device sampling exists. It is formatted as mean
		// and deviation in parentheses, e.g. (58.2,3.1).
		if(QualityControlManager.GetInstance().HasDeviceSampling(out fpsMean, out fpsDeviation))
		{
			qualitySample = "(" + fpsMean.ToString() + "," + fpsDeviation.ToString() + ")";
		}

		string url = "http://support.example/support.php";
		
		// Every value is URL-escaped. The version name, version number and frame-rate sample are
		// left out entirely when null rather than sent empty.
		Application.OpenURL(url
		                    + "?id=" + backend.UserID
		                    + "&game=fooding"
                            + (versionName==null?string.Empty:"&versionName=" + WWW.EscapeURL(versionName))
                            + (versionNumber==null?string.Empty:"&versionNumber=" + WWW.EscapeURL(versionNumber))
		                    + "&device=" + WWW.EscapeURL(hardwareModel)
		                    + "&os=" + WWW.EscapeURL(operatingSystem)
		                    + "&graphics=" + WWW.EscapeURL(graphics)
		                    + "&locale=" + WWW.EscapeURL(locale)
		                    + "&quality=" + WWW.EscapeURL(quality)
						    + (qualitySample==null?string.Empty:"&fpsSample=" + WWW.EscapeURL(qualitySample))
		                    );
	}
}
