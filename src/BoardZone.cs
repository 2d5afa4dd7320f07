/*
 * Holds one board cell's row and column and whether it is a hole, taking hole art from the shared
 * pool when it becomes one and handing that art back in Release.
 */
using System;
using UnityEngine;

[Serializable]
class BoardZone
{
    public int row;
    public int column;
    public bool isHole;
    public GameObject holeArt;

    public BoardZone(int row, int column, bool hole = false)
    {
        this.row = row;
        this.column = column;
        isHole = hole;

        if (isHole)
        {
            holeArt = PoolManager.Instance.Get("BoardHole");
        }
    }

    public void SetHole(bool active)
    {
        // Art is fetched only when switching from not-hole to hole, so repeated SetHole(true)
        // calls take no extra pooled objects.
        if (active && !isHole)
        {
            holeArt = PoolManager.Instance.Get("BoardHole");
        }

        isHole = active;
    }

    public void Release()
    {
        if (holeArt != null)
        {
            PoolManager.Instance.Return(holeArt);
        }
    }
}
