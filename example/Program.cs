/*
 * Runs the map flow with no editor. It points PlayerPrefs at a local file, builds the scene and
 * steps half a second of frames between each action. A listener queue has to exist before Start is
 * tapped, because EventManager only delivers events into queues that were already asked for. At
 * the end it reports any script exceptions.
 */
using System;
using System.IO;
using System.Linq;
using Briteto;
using UnityEngine;

// The start: plays the engine's part for the battle map. It builds the map, steps frames, clicks the
// Unlocked battle's node, prints what the preview popup shows, then clicks Start.
static class Program
{
    static void Main()
    {
        // Set before Build, because BattleManager.Awake reads the gate unlocks from PlayerPrefs as
        // soon as the root activates.
        PlayerPrefs.path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        MapScene scene = MapScene.Build();
        Host.Run(0.5f);

        // The example listens to the battle preview's results like any other listener.
        const int listener = 0;
        // HasEvent creates the queue for listener 0 through GetQueue. AddEvent only fills queues
        // that already exist, so without this call the events raised by tapping Start would be
        // dropped.
        scene.Events.HasEvent(eEvent.InspectBattle, listener);

        // First throws if no node is Unlocked; in the example battles, battle 2 is the only one.
        uiBattleButton unlocked = scene.Nodes.First(n => n.m_battle.m_progression == Battle.Flag.Unlocked);
        // A null or destroyed map node converts to false, which prints "no node".
        Console.WriteLine("Map nodes: " + string.Join(", ", scene.Nodes.Select(n => n.name + " " + n.m_battle.m_progression + " (" + (n.m_mapNode ? n.m_mapNode.name : "no node") + ")")));
        Console.WriteLine("Clicking " + unlocked.name);
        MapScene.Tap(unlocked.Button);
        Host.Run(0.5f);

        uiBattleInspect popup = scene.Inspect;
        Console.WriteLine("Popup open: " + popup.m_content.activeSelf);
        Console.WriteLine("Title: " + popup.m_title.text);
        for (int i = 0; i < popup.m_battleInfo.m_objectives.Length; i++)
            Console.WriteLine("Objective " + (i + 1) + ": " + popup.m_objectives[i].m_text.text + " [" + popup.m_objectives[i].m_icon.CurrentSprite.name + "]");
        Console.WriteLine("Game modes: " + string.Join(", ", popup.m_gameModeHolder.m_gameModeSprites.Select(g => g.GetComponent<tk2dSprite>().CurrentSprite.name)));
        Console.WriteLine("ScreenManager: battle inspect active = " + scene.Screens.BattleInspectActive);

        Console.WriteLine("Clicking Start");
        MapScene.Tap(popup.m_start.Button);
        Host.Run(0.5f);
        // Each NextEvent removes the oldest event, so this loop ends once the queue is empty. The
        // cast assumes every event of this kind is an EventInspectBattle.
        while (scene.Events.HasEvent(eEvent.InspectBattle, listener))
        {
            EventInspectBattle ev = (EventInspectBattle)scene.Events.NextEvent(eEvent.InspectBattle, listener);
            Console.WriteLine("Event: InspectBattle " + ev.m_action + " battle " + ev.m_inspected.m_id);
        }
        Console.WriteLine("Popup open: " + popup.m_content.activeSelf);
        Console.WriteLine("ScreenManager: battle inspect active = " + scene.Screens.BattleInspectActive);
        if (Host.Exceptions.Count > 0)
            Console.WriteLine(Host.Exceptions.Count + " script exception(s)");
    }
}
