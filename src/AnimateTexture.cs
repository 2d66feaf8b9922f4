using UnityEngine;
using System.Collections;

public class AnimateTexture : MonoBehaviour
{
    private float timeToStayActive;
    private float increaseLimit;
    private float decreaseLimit;
    private float increaseFactor;
    private float decreaseFactor;

    private float initialSize;
    private float maxSize;
    private float finalSize;
    private float auxSize;

    private float startTime;
    private float currentTime;

    /// <summary>
    /// Number of times the whole sheet plays per second.
    /// </summary>
    private float animationCyclesPerSecond;

    private int tilesX;
    private int tilesY;

    private int startOffset;
    private bool boostActive = false;

    private Transform m_transform;
    private System.Random random;
    // Use this for initialization
    void Awake()
    {
        m_transform = transform;
        boostActive = false;
        random = new System.Random();
    }

    void Start()
    {
        timeToStayActive = defines.timeToStayActive;
        increaseLimit = defines.increaseLimit;
        decreaseLimit = defines.decreaseLimit;
        increaseFactor = defines.increaseFactor;
        decreaseFactor = defines.decreaseFactor;

        initialSize = defines.initialSize;
        maxSize = defines.maxSize;
        finalSize = defines.finalSize;

        animationCyclesPerSecond = defines.animationCyclesPerSecond;

        tilesX = defines.tilesX;
        tilesY = defines.tilesY;
    }

    void OnBecameVisible()
    {
        // Shows one tile of the tilesX by tilesY sheet; a 4 by 2 sheet shows a quarter of the
        // width and half the height.
        renderer.material.mainTextureScale = new Vector2(1.0f / tilesX, 1.0f / tilesY);
        // The starting column falls between 0 and tilesX - 2, so tilesX must be at least 2 or the
        // modulo divides by zero.
        startOffset = random.Next() % (tilesX - 1);
        StopAllCoroutines();
        StartCoroutine(ChangeOffSet());

        m_transform.localScale = new Vector3(initialSize, 0.5f, initialSize);
        auxSize = initialSize;

        startTime = Time.time;
        currentTime = startTime;
        boostActive = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!boostActive)
            return;
        // Returning before currentTime advances means paused time does not count toward the grow,
        // shrink or hide phases.
        if(defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint)
            return;
        // Grows until increaseLimit, capped at maxSize. Shrinks from decreaseLimit to
        // timeToStayActive, floored at finalSize. Then it hides.
        if (currentTime < (startTime + increaseLimit))
        {
            auxSize = m_transform.localScale.x;
            auxSize = Mathf.Min(maxSize, auxSize + increaseFactor * Time.deltaTime);
            m_transform.localScale = new Vector3(auxSize, 0.5f, auxSize);
        }
        if (currentTime > (startTime + decreaseLimit) && currentTime < (startTime + timeToStayActive))
        {
            auxSize = m_transform.localScale.x;
            auxSize = Mathf.Max(finalSize, auxSize - decreaseFactor * Time.deltaTime);
            m_transform.localScale = new Vector3(auxSize, 0.5f, auxSize);
        }
        if (currentTime > startTime + timeToStayActive)
        {
            boostActive = false;
            gameObject.SetActive(false);
        }
        currentTime += Time.deltaTime;
    }

    IEnumerator ChangeOffSet()
    {
        // Rows are walked from the top row of the sheet down to row 0.
        for (int i = tilesY - 1; i > -1; i--)
        {
            for (int j = startOffset; j < tilesX; j++)
            {
                renderer.material.mainTextureOffset = new Vector2(1.0f / tilesX * j, 1.0f / tilesY * i);
                // Each tile is shown for one tile's share of a cycle; a 4 by 4 sheet at 2 cycles
                // per second waits 1/32 s.
                yield return new WaitForSeconds(1.0f / (tilesX * tilesY * animationCyclesPerSecond));
                // After the last tile, setting i to tilesY makes the loop decrement restart at the
                // top row, column 0, so it loops forever.
                if (i == 0 && j == tilesX - 1)
                {
                    i = tilesY;
                    startOffset = 0;
                }
            }
        }
    }
}
