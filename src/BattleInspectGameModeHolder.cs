/*
 * Shows a row of icons, one per active game modifier, under this object. Each AddGameMode call
 * clones the icon prefab, sets its sprite from the modifier, records it in m_gameModeSprites and,
 * when an anchor is set, wires its tooltip text and spawn point. ClearGameModes destroys every
 * recorded icon so the row can be rebuilt from the start.
 */
using System.Collections.Generic;
using Briteto;
using UnityEngine;

public class BattleInspectGameModeHolder : MonoBehaviour
{
    public GameObject m_gameModePrefab;
    public Transform m_tooltipDisplayAnchor;
    public float m_spaceBetweenModes = 2.5f;
    public List<GameObject> m_gameModeSprites = new List<GameObject>();

    public void AddGameMode(GameModifiers gameMod)
    {
        if (m_gameModePrefab == null)
        {
            TDebug.LogWarning("No game mode icon prefab set!");
            return;
        }

        // The count is read before the new icon is added, so icon n sits at x =
        // m_spaceBetweenModes * n; with the default 2.5 the third icon (count 2) lands at x = 5.0.
        int count = m_gameModeSprites.Count;

        // Create the actual instance
        GameObject gameModeSpriteInstance = GameObject.Instantiate(m_gameModePrefab);
        gameModeSpriteInstance.transform.parent = gameObject.transform;
        gameModeSpriteInstance.transform.localPosition = new Vector3(m_spaceBetweenModes * count, 0.0f, -1.0f);
        gameModeSpriteInstance.transform.localScale = Vector3.one;

        // First set the sprite
        tk2dSprite gameModeSprite = gameModeSpriteInstance.GetComponent<tk2dSprite>();
        if (gameModeSprite == null)
        {
            TDebug.LogWarning("No Sprite set on game mode icon prefab");
            return;
        }

        gameModeSprite.SetSprite(gameMod.AsSpriteIcon());

        m_gameModeSprites.Add(gameModeSpriteInstance);

        // Second setup the tooltip
        if (m_tooltipDisplayAnchor != null)
        {
            uiButtonTooltip buttonTooltip = gameModeSpriteInstance.GetComponent<uiButtonTooltip>();
            if (buttonTooltip)
            {
                buttonTooltip.m_tooltipLocalisationCode = gameMod.AsTooltipLocalisationCode();
                // Vector3 is a struct, so this stores the anchor's world position at add time;
                // moving the anchor later does not move tooltips of icons already added.
                buttonTooltip.m_tooltipSpawnPosition = m_tooltipDisplayAnchor.position;
            }
            else
            {
                TDebug.LogWarning("GameModeHolder doesn't have a uiButtonTooltip component. Tooltips won't display for game mode button " + gameMod.ToString());
            }
        }
        else
        {
            TDebug.LogError("No tooltip display anchor set on BattleInspectGameModeHolder! Tooltips won't spawn");
        }
    }

    /// <summary>
    /// Walks the list from the end so each RemoveAt leaves the indices still to visit unchanged.
    /// </summary>
    public void ClearGameModes()
    {
        int modeCount = m_gameModeSprites.Count;
        GameObject gameModeGameObject = null;
        for (int idx = modeCount - 1; idx >= 0; --idx)
        {
            gameModeGameObject = m_gameModeSprites[idx];
            Destroy(gameModeGameObject);
            m_gameModeSprites.RemoveAt(idx);
        }
    }
}
