/*
 * Base UI button that wraps a tk2dUIItem. It finds the background sprite, label and symbol, and
 * remembers their starting colours so Enable can restore them after GreyOut. Start hooks click
 * handling, plus press and release handling when an atlas name is set; each handler first checks
 * the game manager's CanInput. Pressing swaps to the atlas's "Down" sprite and brightens the
 * symbol, and releasing restores the sprite saved on press. The disable calls switch off the
 * collider, and Update listens for tutorial events that disable and re-enable the button.
 */
using UnityEngine;
using System.Collections;

public class uiButton : uiObject
{
    public tk2dBaseSprite m_baseSprite;
    tk2dSprite m_sprite;
    tk2dSlicedSprite m_sliceSprite;
    /// <summary>
    /// True when the found background is a tk2dSlicedSprite; it decides which of the two typed
    /// fields the colour changes use.
    /// </summary>
    bool slicedSprite = false;
    public tk2dTextMesh m_btnText;
    public Renderer m_symbol;
    public string m_atlasName = string.Empty;
    public string m_onClickAudioEvent = "SFX/UI/Click";

    protected string m_prevSprite;

    protected bool m_active;

    /// <summary>
    /// One-shot flag: the next Disable, DisableGreyOut or DisableToScale clears it and returns
    /// without disabling.
    /// </summary>
    protected bool m_ignoreDisable = false;

    public bool m_addDefaultEvents = true;

    protected tk2dUIItem m_button;
    public tk2dUIItem Button
    {
        get
        {
            return m_button;
        }
        set
        {
            m_button = value;
        }
    }

    protected string m_spriteUpName = string.Empty;
    protected Briteto.EventManager m_eventManager;

    /// <summary>
    /// Cached in Start and used to filter this button's tutorial events.
    /// </summary>
    protected int m_instanceID = -1;

    /// <summary>
    /// Colours captured in Awake; Enable, ButtonClicked and ButtonUp restore them.
    /// </summary>
    protected Color c_colour = Color.white;
    protected Color c_textColour = Color.white;

    protected override void Awake()
    {
        base.Awake();
        m_eventManager = Briteto.EventManager.Instance;
        m_button = GetComponent<tk2dUIItem>();

        // When no sprite is assigned, a child tk2dSprite is preferred over a child
        // tk2dSlicedSprite.
        if (m_baseSprite == null)
        {
            if (GetComponentInChildren<tk2dSprite>() != null)
            {
                m_sprite = GetComponentInChildren<tk2dSprite>();
                m_baseSprite = m_sprite;
            }
            else if (GetComponentInChildren<tk2dSlicedSprite>() != null)
            {
                slicedSprite = true;
                m_sliceSprite = GetComponentInChildren<tk2dSlicedSprite>();
                m_baseSprite = m_sliceSprite;
            }
        }
        else
        {
            if (m_baseSprite.GetComponent<tk2dSprite>() != null)
            {
                m_sprite = m_baseSprite.GetComponent<tk2dSprite>();
            }
            else if (m_baseSprite.GetComponent<tk2dSlicedSprite>() != null)
            {
                slicedSprite = true;
                m_sliceSprite = m_baseSprite.GetComponent<tk2dSlicedSprite>();
            }
        }

        if (m_baseSprite != null)
        {
            if (slicedSprite)
            {
                c_colour = m_sliceSprite.color;
            }
            else
            {
                c_colour = m_sprite.color;
            }
        }

        if (m_btnText == null)
        {
            m_btnText = GetComponentInChildren<tk2dTextMesh>();
        }
        if (m_btnText != null)
        {
            c_textColour = m_btnText.color;
        }
    }

    protected override void Start()
    {
        base.Start();

        m_instanceID = GetInstanceID();

        if (m_addDefaultEvents)
        {
            m_button.OnClick += PreButtonClicked;

            if (m_atlasName != string.Empty)
            {
                // Sprite names are the atlas name plus "Idle" for up and "Down" for pressed.
                m_spriteUpName = "Idle";

                m_button.OnDown += PreButtonDown;
                m_button.OnUp += PreButtonUp;
            }
        }
    }


    protected virtual void Update()
    {
        // If Awake has not set the event manager yet, it is run again, and event handling waits
        // until the next frame.
        if (m_eventManager == null)
        {
            Awake();
            return;
        }

        UpdateEvents();
    }


    protected virtual void UpdateEvents()
    {
        while (m_eventManager.HasEvent(Briteto.eEvent.TutorialShow, m_instanceID))
        {
            m_eventManager.NextEvent(Briteto.eEvent.TutorialShow, m_instanceID);
            // Each queued tutorial show disables the button, and each tutorial hide enables it
            // again.
            Disable();
        }
        while (m_eventManager.HasEvent(Briteto.eEvent.TutorialHide, m_instanceID))
        {
            m_eventManager.NextEvent(Briteto.eEvent.TutorialHide, m_instanceID);
            Enable();
        }
    }


    protected void PreButtonClicked()
    {
        if (!m_gameManager.CanInput)
        {
            return;
        }
        ButtonClicked();
    }


    protected virtual void ButtonClicked()
    {
        PlayButtonClickSound(m_onClickAudioEvent);

        if (m_atlasName != string.Empty)
        {
            m_baseSprite.SetSprite(m_atlasName + m_spriteUpName);
        }

        if (m_symbol != null)
        {
            m_symbol.material.SetFloat("_Bri", 0.0f);
        }
        if (m_btnText != null)
        {
            m_btnText.color = c_textColour;
        }
    }


    protected void PreButtonDown()
    {
        if (!m_gameManager.CanInput)
        {
            return;
        }
        ButtonDown();
    }


    protected virtual void ButtonDown()
    {
        // The current sprite name is saved so ButtonUp can restore it.
        m_prevSprite = m_baseSprite.CurrentSprite.name;

        if (m_atlasName != string.Empty)
        {
            m_baseSprite.SetSprite(m_atlasName + "Down");
        }

        if (m_symbol != null)
        {
            m_symbol.material.SetFloat("_Bri", 1f);
        }
        if (m_btnText != null)
        {
            m_btnText.color = Color.white;
        }
    }


    protected void PreButtonUp()
    {
        if (!m_gameManager.CanInput)
        {
            return;
        }
        ButtonUp();
    }


    protected virtual void ButtonUp()
    {
        if (m_atlasName != string.Empty)
        {
            m_baseSprite.SetSprite(m_prevSprite);
        }

        if (m_symbol != null)
        {
            m_symbol.material.SetFloat("_Bri", 0.0f);
        }

        if (m_btnText != null)
        {
            m_btnText.color = c_textColour;
        }
    }


    public void IgnoreNextDisable()
    {
        // Enables the button now and makes the next disable call do nothing.
        Enable();
        m_ignoreDisable = true;
    }

    public override void Show()
    {
        m_active = true;
        gameObject.SetActive(m_active);
    }


    public override void Hide()
    {
        m_active = false;
        gameObject.SetActive(m_active);
    }

    public virtual void Enable()
    {
        GetComponent<Collider>().enabled = true;
        if (slicedSprite)
        {
            if (m_sliceSprite != null)
            {
                m_sliceSprite.color = c_colour;
            }
        }
        else
        {
            if (m_sprite != null)
            {
                m_sprite.color = c_colour;
            }
        }
        if (m_symbol != null && m_symbol.GetComponent<tk2dBaseSprite>() != null)
        {
            m_symbol.GetComponent<tk2dBaseSprite>().color = c_colour;
        }
    }

    public virtual void EnableToScale(float scale = 1f)
    {
        Enable();

        // Stopping all coroutines cancels any Resize still running, so two never change the scale
        // at once.
        StopAllCoroutines();
        StartCoroutine(Resize(scale));
    }


    public virtual void Disable()
    {
        if (m_ignoreDisable)
        {
            m_ignoreDisable = false;
            return;
        }
        GetComponent<Collider>().enabled = false;
    }


    public virtual void DisableGreyOut()
    {
        if (m_ignoreDisable)
        {
            m_ignoreDisable = false;
            return;
        }
        GetComponent<Collider>().enabled = false;
        // Unlike Disable, this also paints the sprite and symbol grey; Enable restores the
        // captured colours.
        GreyOut();
    }


    public void GreyOut()
    {
        if (slicedSprite)
        {
            if (m_sliceSprite != null)
            {
                m_sliceSprite.color = Color.grey;
            }
        }
        else
        {
            if (m_sprite != null)
            {
                m_sprite.color = Color.grey;
            }
        }
        if (m_symbol != null && m_symbol.GetComponent<tk2dBaseSprite>() != null)
        {
            m_symbol.GetComponent<tk2dBaseSprite>().color = Color.grey;
        }
    }


    public virtual void DisableToScale(float scale)
    {
        if (m_ignoreDisable)
        {
            m_ignoreDisable = false;
            return;
        }

        GetComponent<Collider>().enabled = false;

        StopAllCoroutines();
        StartCoroutine(Resize(scale));
    }


    public virtual void Animate()
    {
        // Example: from (3,3,1) to (1,1,1) is a distance of about 2.83, so at 2 units per second
        // the shrink takes about 1.4 seconds before AnimateFinished runs.
        transform.localScale = new Vector3(3f, 3f, 1f);

        StartCoroutine(Resize(1.0f, this.AnimateFinished));
    }

    public virtual void AnimateFinished() { }

    public virtual void ForceClick()
    {
        if (m_atlasName != string.Empty)
        {
            m_baseSprite.SetSprite(m_atlasName + m_spriteUpName);
        }
    }

    public virtual void ForceDown()
    {
        if (m_atlasName != string.Empty)
        {
            m_baseSprite.SetSprite(m_atlasName + "Down");
        }
    }

    public virtual void Reset() { }

    public static void PlayButtonClickSound(string audioEventName = "SFX/UI/Click")
    {
        // An empty name plays nothing.
        if (audioEventName != string.Empty)
        {
            Briteto.EventAudio eva = new Briteto.EventAudio(audioEventName);
            Briteto.EventManager.Instance.AddEvent(eva.AsEvent);
        }
    }
    
    IEnumerator Resize(float size, System.Action OnResizeFinish = null)
    {
        Vector3 newScale = new Vector3(size, size, 1.0f);
        bool loop = true;

        while (loop)
        {
            // MoveTowards moves the scale vector at most 2 units of distance per second and never
            // overshoots, so the exact equality check below is eventually met.
            transform.localScale = Vector3.MoveTowards(transform.localScale, newScale, Time.deltaTime * 2f);
            if (transform.localScale == newScale)
            {
                loop = false;
            }
            else
            {
                // Waits a frame between steps; the callback runs only once the target scale is
                // reached.
                yield return new WaitForEndOfFrame();
            }
        }
        if (OnResizeFinish != null)
        {
            OnResizeFinish();
        }
    }
}
