/*
 * Wraps the Supersonic rewarded-video SDK in a MonoBehaviour with one request method that reports
 * its outcome through a callback. Awake subscribes to the static SupersonicEvents, starts the
 * agent and requests rewarded-video initialisation. The SDK handlers then update the
 * initialisation status and AdsAvailable. ShowRewardedVideoAd stores the caller's callback in
 * onAdvertisementCompleteCallback, then either shows a video at once under a timeout coroutine or
 * waits for availability first. The rewarded, closed and failure paths each clear the stored
 * callback after invoking it, so each stored callback is invoked at most once.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Briteto
{
    public class BritetoAds : MonoBehaviour
    {
        #region Delegates and enumerators
        /// <summary>
        /// Set to Uninitialized in Awake, then to Success or Failed by the SDK init handlers;
        /// Failed makes ShowRewardedVideoAd call Initialise again.
        /// </summary>
        public enum SupersonicStatus
        {
            Uninitialized, // 0
            Success, // 1
            Failed // 2
        }
        /// <summary>
        /// Result passed to the completion callback: Failed comes from AdvertisementFailed, Skipped
        /// from the closed event while a callback is still pending, and Finished from the rewarded
        /// event.
        /// </summary>
        public enum AdResult
        {
            Failed, // 0
            Skipped, // 1
            Finished, // 2
            Unsupported, // 3
        }
        /// <summary>
        /// Signature for handing a heading and body message to whatever displays failures; see
        /// britetoMessageDisplayCallback.
        /// </summary>
        protected delegate void BritetoMessagingDisplay(BritetoMessage message);
        #endregion

        #region Fields
        /// <summary>
        /// Holds the pending request's completion handler; ShowRewardedVideoAd overwrites it, and
        /// it is set back to null once a result has been delivered.
        /// </summary>
        public Action<AdResult>             onAdvertisementCompleteCallback;

        public string appKeyAndroid = "ANDROID_APPLICATION_KEY";
        public string appKeyIOS = "IOS_APPLICATION_KEY";
        /// <summary>
        /// Shown while a wait or timeout coroutine runs and hidden when it ends or when the ad
        /// closes or rewards; every use checks for null, so it may be left unassigned.
        /// </summary>
        public GameObject waitingScreen;
        /// <summary>
        /// Seconds, compared against summed Time.deltaTime, that each wait coroutine allows before
        /// it reports a timeout.
        /// </summary>
        public float timeOutTime = 15;
        #endregion
        
        #region Properties
        public static BritetoAds          Instance                        { get; protected set; }
        public SupersonicStatus         SupersonicInitialisationStatus  { get; protected set; }
        public bool                     AdsAvailable                    { get; protected set; }
        /// <summary>
        /// True only when the status is Success; Uninitialized and Failed both read as false.
        /// </summary>
        public bool                     SupersonicInitialised           { get { return (SupersonicStatus.Success == SupersonicInitialisationStatus) ? true : false; } }
        /// <summary>
        /// Device identifier read in Awake and passed as the user id to initRewardedVideo.
        /// </summary>
        public string                   uniqueUserID                    { get; protected set; }
        #endregion

        #region Private/protected members
        private bool                    checkAdAvailability = false;
        /// <summary>
        /// Optional display hook for failure messages; this class reads it but does not assign it,
        /// so while it is null a failure is only logged and passed to the callback.
        /// </summary>
        protected BritetoMessagingDisplay britetoMessageDisplayCallback;
        /// <summary>
        /// Handle of the WaitForTimeout run started by ShowRewardedVideoAd, kept so
        /// OnRewardedVideoAdOpened can stop it once the ad is on screen.
        /// </summary>
        protected Coroutine             timeoutCoroutine;
        #endregion

        #region Mono Behaviours
        private void Awake()
        {
            // Each Awake overwrites Instance, so with several of these components the last one to
            // wake is the one Instance refers to.
            Instance                        = this;
            AdsAvailable                    = false;
            SupersonicInitialisationStatus  = SupersonicStatus.Uninitialized;

            uniqueUserID                    = SystemInfo.deviceUniqueIdentifier;
            // The events below are static on SupersonicEvents, but a component instance is added
            // to this object when one is missing.
            if (null == GetComponent<SupersonicEvents>())
            {
                TDebug.LogWarning(gameObject.name + " needs the SuperSonicEvents.cs script attached to it! Attaching now, but please fix.");
                gameObject.AddComponent<SupersonicEvents>();
            }

            // Handlers are attached before the agent starts and initialisation is requested, so
            // the init success or failure event already has a listener when it is raised.
            SupersonicEvents.onRewardedVideoInitSuccessEvent    += OnRewardedVideoInitSuccess;
            SupersonicEvents.onRewardedVideoInitFailEvent       += OnRewardedVideoInitFail;
            SupersonicEvents.onRewardedVideoAdOpenedEvent       += OnRewardedVideoAdOpened;
            SupersonicEvents.onRewardedVideoAdClosedEvent       += OnRewardedVideoAdClosed;
            SupersonicEvents.onRewardedVideoAdRewardedEvent     += OnRewardedVideoAdRewarded;
            SupersonicEvents.onVideoAvailabilityChangedEvent    += OnVideoAvailabilityChanged;
            SupersonicEvents.onVideoStartEvent                  += OnVideoStart;
            SupersonicEvents.onVideoEndEvent                    += OnVideoEnd;

            Supersonic.Agent.start();
            Initialise();
        }

        private void OnDestroy()
        {
            // Detaches every handler added in Awake; the events are static, so without this they
            // would keep calling into a destroyed component.
            SupersonicEvents.onRewardedVideoInitSuccessEvent    -= OnRewardedVideoInitSuccess;
            SupersonicEvents.onRewardedVideoInitFailEvent       -= OnRewardedVideoInitFail;
            SupersonicEvents.onRewardedVideoAdOpenedEvent       -= OnRewardedVideoAdOpened;
            SupersonicEvents.onRewardedVideoAdClosedEvent       -= OnRewardedVideoAdClosed;
            SupersonicEvents.onRewardedVideoAdRewardedEvent     -= OnRewardedVideoAdRewarded;
            SupersonicEvents.onVideoAvailabilityChangedEvent    -= OnVideoAvailabilityChanged;
            SupersonicEvents.onVideoStartEvent                  -= OnVideoStart;
            SupersonicEvents.onVideoEndEvent                    -= OnVideoEnd;
        }

        public void OnApplicationPause(bool pause)
        {
            OnPause(pause);
        }
        #endregion

        #region Miscellaneous
        /// <summary>
        /// Static, so it can be called without an instance; it forwards Unity's pause state to the
        /// agent as onPause or onResume.
        /// </summary>
        public static void OnPause(bool paused)
        {
            if (paused)
            {
                Supersonic.Agent.onPause();
            }
            else
            {
                Supersonic.Agent.onResume();
            }
        }
        #endregion

        #region Rewarded Video Ads
        public virtual void ShowRewardedVideoAd(Action<AdResult, object> onAdvertisementComplete, object attachedData = null)
        {
            // Adapts the two-argument callback to the single-argument field, capturing
            // attachedData so every result path passes it back unchanged; a request still pending
            // loses its callback here.
            onAdvertisementCompleteCallback = (AdResult result) => { onAdvertisementComplete(result, attachedData); };

            // With an ad ready the video is requested at once, under a timeout that the opened
            // event cancels.
            if (AdsAvailable)
            {
                timeoutCoroutine = StartCoroutine(WaitForTimeout());
                Supersonic.Agent.showRewardedVideo();
            }
            else
            {
                // Only a Failed status triggers a new init request; Uninitialized is left to the
                // request already made in Awake.
                if (SupersonicInitialisationStatus == SupersonicStatus.Failed)
                    Initialise();

                // Waits up to timeOutTime for AdsAvailable, then shows the video or reports
                // Failed.
                StartCoroutine(WaitForAdAvailability());
            }
        }
        #endregion

        #region Supersonic Callbacks
        #region Rewarded Callbacks
        /// <summary>
        /// Invoked after the Supersonic SDK rewarded video initialisation call has finished.
        /// </summary>
        protected virtual void OnRewardedVideoInitSuccess()
        {
            SupersonicInitialisationStatus = SupersonicStatus.Success;
        }

        /// <summary>
        /// Invoked if the Supersonic SDK rewarded video initialisation call has failed, device will not be able to show video ads.
        /// </summary>
        /// <param name="error"></param>
        protected virtual void OnRewardedVideoInitFail(SupersonicError error)
        {
            // AdsAvailable is left untouched; the next ShowRewardedVideoAd sees Failed and calls
            // Initialise again.
            TDebug.LogError("Supersonic Ads failed to initialise. Error: " + error.getErrorCode() + "\nError description: " + error.getDescription());
            SupersonicInitialisationStatus = SupersonicStatus.Failed;
        }

        /// <summary>
        /// Invoked when a piece of 3rd party content has been rendered and displayed to a user.
        /// </summary>
        protected virtual void OnRewardedVideoAdOpened()
        {
            // Stopping the timeout keeps a video longer than timeOutTime from being reported as
            // Failed while it plays.
            if (null != timeoutCoroutine)
                StopCoroutine(timeoutCoroutine);
        }

        /// <summary>
        /// Invoked when an ad experience has been 'closed', i.e. content disappears & the user is back within the context of the app
        /// </summary>
        protected virtual void OnRewardedVideoAdClosed()
        {
            // Closing hides the waiting screen. A video closed before the rewarded event below
            // reports Skipped.
            if (null != waitingScreen)
                waitingScreen.SetActive(false);

            if (null != onAdvertisementCompleteCallback)
            {
                onAdvertisementCompleteCallback(AdResult.Skipped);
                onAdvertisementCompleteCallback = null;
            }
        }

        /// <summary>
        /// Invoked when a rewarded video ad has been viewed in its entirety by a user and they can now be awarded various things, such as coins/in-game currency.
        /// </summary>
        protected virtual void OnRewardedVideoAdRewarded(SupersonicPlacement placement)
        {
            if (null != waitingScreen)
                waitingScreen.SetActive(false);

            if (null != onAdvertisementCompleteCallback)
            {
                onAdvertisementCompleteCallback(AdResult.Finished);
                // If the closed event comes after this one it finds no callback, so a fully
                // watched video reports Finished only.
                onAdvertisementCompleteCallback = null;
            }
        }
        #endregion

        #region Other callbacks
        /// <summary>
        /// Invoked when the ad availability on the Supersonic side changes and the ad is made available/unavailable.
        /// </summary>
        /// <param name="available">True if ad is available, false otherwise.</param>
        protected virtual void OnVideoAvailabilityChanged(bool available)
        {
            // Only stored here; ShowRewardedVideoAd and WaitForAdAvailability read it to decide
            // whether to show now or keep waiting.
            AdsAvailable = available;
        }

        /// <summary>
        /// Invoked when the video ad starts playing. This is invoked for both regular video ads and rewarded video ads.
        /// </summary>
        protected virtual void OnVideoStart()
        {
        }

        /// <summary>
        /// Invoked when the video ad finishes playing. 
        /// </summary>
        protected virtual void OnVideoEnd()
        {
        }
        #endregion
        #endregion
        #region Private methods
        /// <summary>
        /// Follows the same show-or-fail steps as WaitForAdAvailability, but waits on
        /// SupersonicInitialised instead of AdsAvailable.
        /// </summary>
        public virtual IEnumerator WaitForAdInitialisation()
        {
            if (null != waitingScreen)
                waitingScreen.SetActive(true);

            float timer = 0;
            // Polls once per frame with timer summing frame times, so with timeOutTime 15 at 60
            // frames per second it gives up after roughly 900 frames; because of <= it stops only
            // once timer passes the limit.
            while (timer <= timeOutTime && !SupersonicInitialised)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            if (null != waitingScreen)
                waitingScreen.SetActive(false);

            // If the loop ended because initialisation succeeded, the video is shown even when the
            // timer also passed the limit on that frame.
            if (timer > timeOutTime && !SupersonicInitialised)
            {
                AdvertisementFailed(  LocalisationManager.Instance.GetString("hud_timeout"),
                                        LocalisationManager.Instance.GetString("hud_ads_timeout"),
                                        onAdvertisementCompleteCallback);
            }
            else
            {
                Supersonic.Agent.showRewardedVideo();
            }
        }

        public virtual IEnumerator WaitForAdAvailability()
        {
            checkAdAvailability = true;

            if (null != waitingScreen)
                waitingScreen.SetActive(true);

            float timer = 0;
            while (timer <= timeOutTime && !AdsAvailable)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            if (null != waitingScreen)
                waitingScreen.SetActive(false);

            if (timer > timeOutTime && !AdsAvailable)
            {
                AdvertisementFailed(    LocalisationManager.Instance.GetString("hud_timeout"),
                                        LocalisationManager.Instance.GetString("hud_ads_timeout"),
                                        onAdvertisementCompleteCallback);
            }
            else
            {
                // Also reached when AdsAvailable became true on the same frame the timer passed
                // the limit.
                Supersonic.Agent.showRewardedVideo();
            }

            checkAdAvailability = false;
        }

        /// <summary>
        /// Runs the full timeOutTime unless OnRewardedVideoAdOpened stops it first; on expiry it
        /// reports Failed through whatever callback is pending at that moment.
        /// </summary>
        public virtual IEnumerator WaitForTimeout()
        {
            if (null != waitingScreen)
                waitingScreen.SetActive(true);

            float timer       = 0;
            // The do-while lets at least one frame pass before the first check, so even a
            // timeOutTime of 0 waits one frame.
            do
            {
                timer += Time.deltaTime;
                yield return null;
            } while (timer <= timeOutTime);

            if (null != waitingScreen)
                waitingScreen.SetActive(false);

            if (timer > timeOutTime)
            {
                AdvertisementFailed(LocalisationManager.Instance.GetString("hud_timeout"),
                                        LocalisationManager.Instance.GetString("hud_ads_timeout"),
                                        onAdvertisementCompleteCallback);

                // Clearing the handle makes the opened handler's null check skip StopCoroutine for
                // this finished run.
                timeoutCoroutine = null;
            }
        }

        /// <summary>
        /// Logs the heading and body, hands them to the display hook if set, then sends Failed to
        /// callback; callers pass onAdvertisementCompleteCallback, which this method sets to null
        /// last.
        /// </summary>
        protected virtual void AdvertisementFailed(string msgTitle, string msgBody, Action<AdResult> callback)
        {
            BritetoMessage msg    = new BritetoMessage();
            msg.body            = msgBody;
            msg.heading         = msgTitle;

            TDebug.LogWarning("BritetoAds: " + msg.heading + "\n" + msg.body);
            // send message to client
            if (null != britetoMessageDisplayCallback)
                britetoMessageDisplayCallback(msg);

            // send fail callback
            if (null != callback)
                callback(AdResult.Failed);
            // The request is over, so an ad that opens late reports nothing more.
            onAdvertisementCompleteCallback = null;
        }

        protected void Initialise()
        {
            // Passes appKeyAndroid with uniqueUserID; the outcome arrives later through the init
            // success or fail handler.
            Supersonic.Agent.initRewardedVideo(appKeyAndroid, uniqueUserID);
        }
        #endregion
    }
}
