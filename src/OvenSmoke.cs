/*
 * Scrolls a column of smoke sprites upward and moves each sprite that leaves the top of the screen
 * to just below the lowest one, so the column rises without end. Start lays the sprites out
 * downward from the centre anchor, one sprite height apart, and records the first sprite's colour
 * as the original. Update then does three things each unpaused frame: it advances any running
 * colour fade, moves every sprite up, and recycles sprites past the screen top. SetColor only arms
 * a fade that UpdateColor carries out over later frames, while SetAlpha and ResetColor take effect
 * at once. m_SmokeHeight, taken from the first sprite, drives both the spacing and the off-screen
 * test.
 */
using UnityEngine;
using System.Collections.Generic;

public class OvenSmoke : MonoBehaviour
{
    /// <summary>
    /// Upward speed per second, scaled by Time.deltaTime in MoveSmoke; at 60 fps each sprite rises
    /// 2.5 units per frame.
    /// </summary>
    private const float SMOKE_SPEED = 150f;

    public Transform m_StartPosition;
    public Transform m_SmokeCenterAnchor;

    public List<BudgeSprite> m_Smokes = new List<BudgeSprite>();

    /// <summary>
    /// Height of the first sprite's renderer bounds, used as the spacing for every sprite, so all
    /// sprites are treated as the same height.
    /// </summary>
    protected float m_SmokeHeight;

    private Color m_OriginalColor;
    private Color m_CurrentColor;
    private Color m_NewColor;
    private bool m_UpdateColor;
    private float m_ColorChangeTime = 1.0f;
    private float m_CurrentLerpT;

    protected virtual void Start()
    {
        InitSmoke();

        foreach (BudgeSprite smoke in m_Smokes)
        {
            // Gives each sprite's material the anchor's world y through the shader float
            // _PositionMin.
            smoke.renderer.material.SetFloat("_PositionMin", m_SmokeCenterAnchor.position.y);
        }
    }

    protected virtual void Update()
    {
        // Returning here freezes both the colour fade and the motion, since neither accumulates
        // time while paused.
        if (PauseManager.Instance.IsPaused == true)
        {
            return;
        }

        UpdateColor();

        MoveSmoke();
        CheckIfNeedToMoveDownSmoke();
    }

    public void SetAlpha(float alpha)
    {
        foreach (BudgeSprite smoke in m_Smokes)
        {
            Color col = smoke.renderer.material.color;
            smoke.renderer.material.color = new Color(col.r, col.g, col.b, alpha);
        }
    }

    public void SetColor(Color newColor, float changeTime)
    {
        if (m_Smokes.Count > 0)
        {
            m_ColorChangeTime = changeTime;
            // The fade starts from the first sprite's current colour, and all sprites share that
            // starting colour.
            m_CurrentColor = m_Smokes[0].renderer.material.color;
            m_NewColor = newColor;
            m_UpdateColor = true;
        }
    }

    public void ResetColor()
    {
        foreach (BudgeSprite smoke in m_Smokes)
        {
            smoke.renderer.material.color = m_OriginalColor;
        }
    }

    protected virtual void InitSmoke()
    {
        if (m_Smokes.Count > 0)
        {
            m_SmokeHeight = m_Smokes[0].renderer.bounds.size.y;

            for(int i = 0; i < m_Smokes.Count; i++)
            {
                // With height 100 and anchor y 300, three sprites go to y 300, 200 and 100, all at
                // the anchor's x and this object's z.
                m_Smokes[i].transform.position = new Vector3(m_SmokeCenterAnchor.position.x, m_SmokeCenterAnchor.position.y - m_SmokeHeight * i, transform.position.z);
            }
            // The stored colour includes alpha, so ResetColor also undoes any SetAlpha.
            m_OriginalColor = m_Smokes[0].renderer.material.color;
        }
    }

    protected virtual void MoveSmoke()
    {
        foreach (BudgeSprite smoke in m_Smokes)
        {
            Vector3 pos = smoke.transform.position;
            // The assignment inside the constructor passes the already-increased y.
            smoke.transform.position = new Vector3(pos.x, pos.y += SMOKE_SPEED * Time.deltaTime, pos.z);
        }
    }

    protected virtual void CheckIfNeedToMoveDownSmoke()
    {
        foreach (BudgeSprite smoke in m_Smokes)
        {
            if (IsSmokeOutsideScreen(smoke) == true)
            {
                MoveDown(smoke);
            }
        }
    }

    protected virtual bool IsSmokeOutsideScreen(BudgeSprite smoke)
    {
        // Compares world y directly with Screen.height in pixels; with height 100 and a screen 800
        // high, a sprite is recycled once its centre passes 850, that is, once its bottom edge is
        // above the top.
        return smoke.transform.position.y - m_SmokeHeight * 0.5f > Screen.height;
    }

    // Moves the smoke, that is outside the screen, one smoke height below the lowest smoke
    protected virtual void MoveDown(BudgeSprite smoke)
    {
        Vector3 smokePos = smoke.transform.position;
        // Finds the lowest sprite at call time, so sprites recycled earlier in the same loop count
        // as the new bottom.
        Vector3 lastSmokePos = GetLastPosition();

        // Lowest at y 100 with height 100 gives y 0, keeping the column gapless.
        float newY = lastSmokePos.y - m_SmokeHeight;

        smoke.transform.position = new Vector3(smokePos.x, newY, smokePos.z);
    }

    protected virtual Vector3 GetLastPosition()
    {
        // Vector3.zero serves as the not-yet-set marker, so the first sprite examined is always
        // taken.
        Vector3 lastPosition = Vector3.zero;

        foreach (BudgeSprite smoke in m_Smokes)
        {
            if (lastPosition == Vector3.zero || smoke.transform.position.y < lastPosition.y)
                lastPosition = smoke.transform.position;
        }

        return lastPosition;
    }

    private void UpdateColor()
    {
        if (m_UpdateColor == true)
        {
            // t rises by frame time over the duration before it is applied, so the last frame of
            // the fade blends fully (Lerp clamps t to 1); with changeTime 2 and 60 fps it takes
            // about 120 frames. A zero changeTime makes the step infinite and the fade ends after
            // one frame at the new colour.
            m_CurrentLerpT += Time.deltaTime / m_ColorChangeTime;

            // Every sprite gets the same blended RGB, while each keeps its own alpha.
            foreach (BudgeSprite smoke in m_Smokes)
            {
                Color col = smoke.renderer.material.color;

                smoke.renderer.material.color = new Color(Mathf.Lerp(m_CurrentColor.r, m_NewColor.r, m_CurrentLerpT),
                                                          Mathf.Lerp(m_CurrentColor.g, m_NewColor.g, m_CurrentLerpT),
                                                          Mathf.Lerp(m_CurrentColor.b, m_NewColor.b, m_CurrentLerpT),
                                                          col.a);
            }

            // Clearing the flag and t here lets the next SetColor start a fresh fade from t 0.
            if (m_CurrentLerpT >= 1.0f)
            {
                m_UpdateColor = false;
                m_CurrentLerpT = 0f;
            }
        }
    }
}
