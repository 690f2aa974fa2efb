using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reveals its cells in list order, each one after the previous cell's animation ends.
/// </summary>
public class StripPage : MonoBehaviour
{
    /// <summary>
    /// The delay between cells.
    /// </summary>
    public const float DELAY_BETWEEN_CELLS = 0.1f;

    /// <summary>
    /// The cells.
    /// </summary>
    [SerializeField]
    List<StripCell> cells = null;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // The last cell gets no handler because it has no successor.
        for (int i = 0; i < cells.Count - 1; i++)
        {
            // Copied per iteration so each lambda keeps its own index rather than the shared loop
            // variable.
            int j = i;
            cells[i].OnCellAnimationEnded += () => 
            {
                StartCoroutine(ActivateCellCoroutine(cells[j+1], DELAY_BETWEEN_CELLS));
            };
        }
        // Throws if the list is empty; only the first cell is activated directly and the rest
        // follow through the chain. A page of one cell reaches its end with it.
        cells[0].gameObject.SetActive(true);
        if (cells.Count == 1)
        {
            GameAction.DispatchEvent("PageEndReached");
        }
    }

    /// <summary>
    /// Activates the cell coroutine.
    /// </summary>
    /// <returns>The cell coroutine.</returns>
    /// <param name="cell">Cell.</param>
    /// <param name="delay">Delay.</param>
    IEnumerator ActivateCellCoroutine(StripCell cell, float delay)
    {
        yield return new WaitForSeconds(delay);

        cell.gameObject.SetActive(true);

        // Uses the list position, so a cell listed twice would be matched at its first index.
        if (cells.IndexOf(cell) == cells.Count - 1)
        {
            GameAction.DispatchEvent("PageEndReached");
        }
    }
}
