/*
 * Base for score interpreters: stores pool end indices, and its own InterpreteScore returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreInterpreter
{
    protected int[] _pools = new[] { 7, 11, 19, 23 };

    public ScoreInterpreter(int[] pools)
    {
        _pools = pools;
    }

    public virtual List<ScoreLine> InterpreteScore(List<ScoreLine> lines)
    {
        return null;
    }
}
