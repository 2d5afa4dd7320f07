/*
 * Tests the message popups against a local message server. Each test wires a popup prefab, a
 * message manager and a message screen by hand, asks the screen for messages, and steps the host
 * in real time until a condition holds. StartServer serves messages.json and points HttpClient's
 * default proxy at it. The id of each shown message is stored under lastMsgID, which decides what
 * a later download skips.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using Briteto;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MessageTests : SceneTest
{
    BritetoMessageManager m_manager;
    ScreenMessages m_screen;

    // The game's server address is left as it is; the standard proxy setting points it at the stand-in.
    static MessageServer StartServer()
    {
        // Port 0 lets the server take a free port, which is read back through Port.
        MessageServer server = new MessageServer(0, Path.Combine(AppContext.BaseDirectory, "messages.json"));
        // The proxy setting is static, so it stays in force for later tests; the tests run one at
        // a time.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        return server;
    }

    void Build()
    {
        GameObject root = new GameObject("Scene");
        // The root stays off while fields are filled, so components wake with them set. The
        // Prefabs holder stays off so the template itself never runs.
        root.SetActive(false);
        GameObject prefabs = MapScene.Child(root.transform, "Prefabs");
        prefabs.SetActive(false);
        // A RectTransform is needed because popup positions are checked through anchorMin.
        GameObject prefab = new GameObject("MessagePopup", typeof(RectTransform));
        prefab.transform.SetParent(prefabs.transform, false);
        BritetoMessagePopup popup = prefab.AddComponent<BritetoMessagePopup>();
        popup.ButtonOK = MapScene.Add<Button>(prefab.transform, "OK");
        popup.ButtonURLNoThanks = MapScene.Add<Button>(prefab.transform, "NoThanks");
        popup.m_heading = MapScene.Add<Text>(prefab.transform, "Heading");
        popup.m_body = MapScene.Add<Text>(prefab.transform, "Body");
        popup.m_image = MapScene.Add<RawImage>(prefab.transform, "Image");

        m_manager = MapScene.Add<BritetoMessageManager>(root.transform, "Messages");
        m_manager.MessagePrefab = prefab;
        m_screen = MapScene.Add<ScreenMessages>(root.transform, "ScreenMessages");
        m_screen.Background = MapScene.Child(root.transform, "Background");
        m_screen.Background.SetActive(false);
        root.SetActive(true);
        Host.Step();
    }

    /// <summary>
    /// Replies arrive in real time, so frames are stepped every 5 ms until done holds, and the test
    /// fails after ten seconds.
    /// </summary>
    static void WaitFor(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
            Host.Step();
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void DownloadedMessagesShowOneAfterAnother()
    {
        using (StartServer())
        {
            Build();
            m_screen.GetMessages();
            WaitFor(() => m_screen.Background.activeSelf);
            GameObject[] popups = m_manager.MessagePopups.ToArray();
            Assert.Equal(3, popups.Length);
            Assert.Equal(64, popups[1].GetComponent<BritetoMessagePopup>().m_image.texture.width);

            for (int i = 0; i < popups.Length; i++)
            {
                Host.Run(0.3f);
                BritetoMessagePopup shown = popups[i].GetComponent<BritetoMessagePopup>();
                // After 0.3 s each popup sits centred, and its id, i + 1, has been stored.
                Assert.Equal(new Vector2(0.5f, 0.5f), popups[i].GetComponent<RectTransform>().anchorMin);
                Assert.Equal(m_manager.messages[i].heading, shown.m_heading.text);
                Assert.Equal(i + 1, PlayerPrefs.GetInt("lastMsgID", 0));
                shown.ButtonOK.Click();
                shown.ButtonURLNoThanks.Click();
            }
            Host.Run(0.3f);
            Assert.False(m_screen.Background.activeSelf);
            // Dismissed popups end at an x anchor of 1.5, and the background hides once all three
            // are gone.
            Assert.Equal(new Vector2(1.5f, 0.5f), popups[2].GetComponent<RectTransform>().anchorMin);

            // The stored id makes the next download skip what was shown.
            m_screen.GetMessages();
            // A fixed second is waited out here because WaitFor cannot wait for nothing to arrive.
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 1000) { Host.Step(); Thread.Sleep(5); }
            Assert.Empty(m_manager.MessagePopups);
            Assert.False(m_screen.Background.activeSelf);
        }
    }

    [Fact]
    public void AFailedQueryShowsNothing()
    {
        // The proxy is left pointing at a server that has stopped.
        StartServer().Dispose();
        Build();
        m_screen.GetMessages();
        // queryFailed marks the request to the stopped server as failed.
        WaitFor(() => m_manager.www.queryFailed);
        Host.Run(0.5f);
        Assert.False(m_screen.Background.activeSelf);
        Assert.Empty(m_manager.MessagePopups);

        // A message made by the game itself still shows.
        m_screen.AddOfflineMessages(new BritetoMessage { id = 7, heading = "Offline", body = "Made here" });
        Host.Run(0.3f);
        Assert.True(m_screen.Background.activeSelf);
        Assert.Equal("Offline", m_manager.MessagePopups[0].GetComponent<BritetoMessagePopup>().m_heading.text);
        Assert.Equal(7, PlayerPrefs.GetInt("lastMsgID", 0));
    }
}
