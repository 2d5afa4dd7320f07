/*
 * Drives BritetoAds inside a scene built with MapScene: the root stays inactive while the
 * localisation manager, the ads object, its waiting screen and its time-out are set up, and only
 * then is it activated and run for a moment. Each request goes through ShowRewardedVideoAd with a
 * callback that appends the result and the data passed in to m_results, so order and count can be
 * checked. Fields on Supersonic.Agent are set before the step they affect, to make the video close
 * early, make init fail or offer no video.
 */
using System.Collections.Generic;
using Briteto;
using UnityEngine;
using Xunit;

public class AdsTests : SceneTest
{
    BritetoAds m_ads;
    readonly List<KeyValuePair<BritetoAds.AdResult, object>> m_results = new List<KeyValuePair<BritetoAds.AdResult, object>>();

    void Build()
    {
        GameObject root = new GameObject("Scene");
        root.SetActive(false);
        MapScene.Add<LocalisationManager>(root.transform, "LocalisationManager");
        m_ads = MapScene.Add<BritetoAds>(root.transform, "Ads");
        m_ads.waitingScreen = MapScene.Child(root.transform, "Waiting");
        m_ads.waitingScreen.SetActive(false);
        // One second: the no-video case runs 0.9 s with no result, then 0.3 s more, 1.2 s in all,
        // to pass it.
        m_ads.timeOutTime = 1f;
        root.SetActive(true);
        Host.Run(0.1f);
    }

    void Show(object data)
    {
        // Whatever data is passed in comes back unchanged beside the result, which is how each
        // result is matched to its request.
        m_ads.ShowRewardedVideoAd((result, attached) => m_results.Add(new KeyValuePair<BritetoAds.AdResult, object>(result, attached)), data);
    }

    [Fact]
    public void ARewardedVideoFinishesOnceWithTheData()
    {
        Build();
        Assert.True(m_ads.SupersonicInitialised);
        Assert.True(m_ads.AdsAvailable);

        Show("chest");
        Assert.True(m_ads.waitingScreen.activeSelf);
        Host.Run(2f);

        Assert.Equal(new[] { new KeyValuePair<BritetoAds.AdResult, object>(BritetoAds.AdResult.Finished, "chest") }, m_results);
        Assert.False(m_ads.waitingScreen.activeSelf);

        // A video the user closes before its end is reported as skipped.
        Supersonic.Agent.closeBeforeEnd = true;
        Show("gems");
        Host.Run(2f);
        Assert.Equal(new KeyValuePair<BritetoAds.AdResult, object>(BritetoAds.AdResult.Skipped, "gems"), m_results[1]);

        Host.ApplicationPause(true);
        Assert.True(Supersonic.Agent.paused);
        Host.ApplicationPause(false);
        Assert.False(Supersonic.Agent.paused);
    }

    [Fact]
    public void NoVideoTimesOutAndAFailedInitIsRetried()
    {
        // A non-zero code makes init fail, and the logged line must carry both the code and the
        // description.
        Supersonic.Agent.initFailCode = 508;
        Supersonic.Agent.initFailDescription = "no network";
        Build();
        Assert.Equal(BritetoAds.SupersonicStatus.Failed, m_ads.SupersonicInitialisationStatus);
        Assert.Contains(Debug.Logs, l => l.Contains("508") && l.Contains("no network"));

        Supersonic.Agent.initFailCode = 0;
        Supersonic.Agent.offerNoVideo = true;
        Show(42);
        // Showing an ad after a failed init starts init again, so the agent has now been asked
        // twice.
        Assert.Equal(2, Supersonic.Agent.initCalls);
        Host.Run(0.9f);
        Assert.Empty(m_results);
        Assert.True(m_ads.SupersonicInitialised);

        Host.Run(0.3f);
        Assert.Equal(new[] { new KeyValuePair<BritetoAds.AdResult, object>(BritetoAds.AdResult.Failed, 42) }, m_results);
        Assert.Contains(Debug.Logs, l => l.Contains("Timed out") && l.Contains("No video could be shown"));
        Assert.False(m_ads.waitingScreen.activeSelf);
    }
}
