/*
 * Splits a flat list of score lines into consecutive pools, scores each pool and interleaves
 * running totals. The last raw index of each pool comes from _pools. InterpreteScore cuts each
 * pool out with GetRange and hands it to CalcPool. CalcPool clears and re-marks struck-out and
 * premium points, pads a short pool with filler lines and appends a SupportingScore summary line.
 * InterpreteScore adds that summary into a running total and, after each later pool that is full,
 * appends a TotalScore line holding the totals so far. In every line, points are indexed per
 * player from 1 to GameConstants.PlayersCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClassicScoreInterpreter : ScoreInterpreter
{
    public ClassicScoreInterpreter(int[] pools) : base(pools)
    {
    }

    /// <summary>
    /// Rebuilt from scratch on every InterpreteScore call and returned to the caller.
    /// </summary>
    private List<ScoreLine> _calculatedLines;

    public override List<ScoreLine> InterpreteScore(List<ScoreLine> rawLines)
    {
        _calculatedLines = new List<ScoreLine>();
        // Running per-player totals; this line is never added to the output itself, only copied
        // into the TotalScore lines.
        ScoreLine globalScoreLine = new ScoreLine(false, ScoreLineType.TotalScore);
        for (int poolIndex = 0; poolIndex < _pools.Length; poolIndex++)
        {
            // Expected pool size. With pools {7, 11, 19, 23} the sizes are 8, 4, 8 and 4 lines,
            // starting at raw indices 0, 8, 12 and 20.
            var length = poolIndex == 0 ? _pools[poolIndex] + 1 : (_pools[poolIndex] - _pools[poolIndex - 1]);
            bool isLast = false;
            var rawStartIndex = poolIndex == 0 ? 0 : _pools[poolIndex - 1] + 1;
            int rawLength = -1;
            // The pool is full when rawLines reaches its last index; otherwise this is the partly
            // played pool and no later pool is processed.
            if (_pools[poolIndex] + 1 <= rawLines.Count)
            {
                rawLength = poolIndex == 0 ? (_pools[poolIndex] + 1) : (_pools[poolIndex] - _pools[poolIndex - 1]);
            }
            else
            {
                isLast = true;
                // Takes whatever is left. Example: 10 raw lines with pools {7, 11, ...} give pool
                // 1 a rawLength of 10 - 1 - 7 = 2 out of 4.
                rawLength = poolIndex == 0 ? rawLines.Count : rawLines.Count - 1 - _pools[poolIndex - 1];
            }

            // Zero when the previous pool ended exactly at the end of rawLines, e.g. 8 raw lines
            // with pools {7, 11, ...}; then no pool, summary or total line is produced.
            if (rawLength == 0)
            {
                break;
            }
            List<ScoreLine> calculatedPool = CalcPool(rawLines.GetRange(rawStartIndex, rawLength), length);
            foreach (var calculatedScoreLine in calculatedPool)
            {
                _calculatedLines.Add(calculatedScoreLine);
            }
            // CalcPool appends its summary line last, so this holds that pool's per-player sums.
            ScoreLine calculatedPoolScoreLine = calculatedPool[calculatedPool.Count - 1];
            for (int pointIndex = 1; pointIndex <= GameConstants.PlayersCount; pointIndex++)
            {
                var scorePoint = globalScoreLine.ScorePoints[pointIndex];
                // Each point is read, changed and stored back so the new total lands in the array.
                scorePoint.Score += calculatedPoolScoreLine.ScorePoints[pointIndex].Score;
                globalScoreLine.ScorePoints[pointIndex] = scorePoint;
            }

            // No total line follows the first pool, whose summary already equals the running
            // total, nor an unfinished last pool.
            if (poolIndex > 0 && !isLast)
            {
                ScoreLine globalPoolScoreLine = new ScoreLine(false, ScoreLineType.TotalScore);
                for (int pointIndex = 1; pointIndex <= GameConstants.PlayersCount; pointIndex++)
                {
                    var scorePoint = globalPoolScoreLine.ScorePoints[pointIndex];
                    scorePoint.Score = globalScoreLine.ScorePoints[pointIndex].Score;
                    globalPoolScoreLine.ScorePoints[pointIndex] = scorePoint;
                }
                _calculatedLines.Add(globalPoolScoreLine);
            }
            if (isLast)
            {
                break;
            }
        }
        return _calculatedLines;
    }


    /// <summary>
    /// Scores one pool in place and returns lines padded to length with the summary appended. It
    /// resets and sets again the Debited and HishtUsed marks on the pool's points and sets Premium
    /// on chosen points. length is the pool's full size, so lines.Count below length marks an
    /// unfinished pool.
    /// </summary>
    private List<ScoreLine> CalcPool(List<ScoreLine> lines, int length)
    {
        var missingLines = length - lines.Count;

        // The penalty and premium steps further down act only on a finished pool; zero strikes and
        // the plain sum are done either way.
        var isPoolComplete = missingLines == 0;

        ScoreLine summarizingScoreLine = new ScoreLine(false, ScoreLineType.SupportingScore);

        //Розрахунок премій і непрямих
        for (int pointIndex = 1; pointIndex <= GameConstants.PlayersCount; pointIndex++)
        {
            var summarizingScorePoint = summarizingScoreLine.ScorePoints[pointIndex];
            // Starts true and turns false if any line of the pool has TakenSuccess false for this
            // player.
            summarizingScorePoint.TakenSuccess = true;
            summarizingScorePoint.Complete = isPoolComplete;
            var dashCount = 0;
            //Цикл досліджує по порядку кожну строку по поточному балу і визначає статус поточного балу, а також проставляє кініську
            for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
            {
                var pointOfLine = lines[lineIndex].ScorePoints[pointIndex];
                // Marks are cleared first so that interpreting the same lines again starts fresh;
                // later steps rely on Debited being false except where this call sets it.
                pointOfLine.HishtUsed = false;
                pointOfLine.Debited = false;
                if (!pointOfLine.TakenSuccess)
                {
                    summarizingScorePoint.TakenSuccess = false;
                }

                if (pointOfLine.Score == 0)
                {
                    // dashCount counts this player's zero scores in the pool.
                    dashCount++;
                }
                lines[lineIndex].ScorePoints[pointIndex] = pointOfLine;
            }

            
                           
            // At most two rounds. Each round needs three zeros not yet debited and debits them. It
            // also debits the highest undebited score of 100 or more found before the third zero,
            // skipping the pool's last slot. Example: scores 0, 300, 0, 150, 0 debit the three
            // zeros and the 300; six zeros allow a second round.
            for (int iteration = 0; iteration < 2; iteration++)
            {
                var indexOfMaxValue = -1;
                var maxValue = -1;
                if (dashCount >= 3)
                {
                    
                    int hished = 0;
                    for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
                    {
                        var pointOfLine = lines[lineIndex].ScorePoints[pointIndex];

                        //Ищем максимальное значение очков трезвых игроков
                        if (pointOfLine.Score >= 100 && pointOfLine.Score >= maxValue
                            && lineIndex < (length - 1)
                            && pointOfLine.Debited == false)
                        {
                            // The >= comparison lets a later line with an equal score win the tie.
                            maxValue = pointOfLine.Score;
                            indexOfMaxValue = lineIndex;
                            Debug.Log("maxScoreIndex: " + indexOfMaxValue + ", maxScore: " + maxValue);
                        }
                        
                        // Zeros struck out by an earlier round are not counted again.
                        if (pointOfLine.Score == 0 && !pointOfLine.Debited)
                        {
                            pointOfLine.HishtUsed = true;
                            pointOfLine.Debited = true;
                            hished++;
                        }

                        // The third zero ends the round, so a high score after it is not
                        // considered. dashCount drops by 3, so the second round only runs when
                        // three more zeros exist.
                        if (hished == 3)
                        { 
                            if (indexOfMaxValue >= 0)
                            {
                                var maxValuePoint = lines[indexOfMaxValue].ScorePoints[pointIndex];

                                maxValuePoint.Debited = true;

                                lines[indexOfMaxValue].ScorePoints[pointIndex] = maxValuePoint;
                            }
                            dashCount -= 3;
                            // The current point carries the new zero marks, so it is stored before
                            // leaving the loop.
                            lines[lineIndex].ScorePoints[pointIndex] = pointOfLine;
                            break;
                        }

                        lines[lineIndex].ScorePoints[pointIndex] = pointOfLine;
                    }
                }
            }
            summarizingScoreLine.ScorePoints[pointIndex] = summarizingScorePoint;
        }

        //Подсчет наличия взятки
        for (int pointIndex = 1; pointIndex <= GameConstants.PlayersCount; pointIndex++)
        {
            var summarizingScorePoint = summarizingScoreLine.ScorePoints[pointIndex];
            if (isPoolComplete)
            {
                if (summarizingScorePoint.TakenSuccess)
                {
                    var nextPointIndex = pointIndex + 1;
                    // Next player in cyclic order: with 4 players, player 4 gives (5 - 1) % 4 + 1
                    // = 1.
                    nextPointIndex = (nextPointIndex - 1) % GameConstants.PlayersCount + 1;
                    // When this player has TakenSuccess and the next player does not, the next
                    // player's highest undebited score of 100 or more is debited.
                    if (!summarizingScoreLine.ScorePoints[nextPointIndex].TakenSuccess)
                    {
                        var indexOfMaxValue = -1;
                        var maxValue = 0;
                        //Ищем максимальное значение очков трезвых игроков 
                        for (int lineIndex = 0; lineIndex < lines.Count - 1; lineIndex++)
                        {
                            // The loop bound lines.Count - 1 skips the last line; the pool is full
                            // here, so this matches the length - 1 bound used above.
                            if (!lines[lineIndex].ScorePoints[nextPointIndex].Debited)
                            {
                                if (lines[lineIndex].ScorePoints[nextPointIndex].Score >= 100)
                                {
                                    if (lines[lineIndex].ScorePoints[nextPointIndex].Score >= maxValue)
                                    {
                                        maxValue = lines[lineIndex].ScorePoints[nextPointIndex].Score;
                                        indexOfMaxValue = lineIndex;
                                    } 
                                }
                            }
                        }
                        if (indexOfMaxValue >= 0)
                        {
                            var maxValuePoint = lines[indexOfMaxValue].ScorePoints[nextPointIndex];

                            maxValuePoint.Debited = true;

                            lines[indexOfMaxValue].ScorePoints[nextPointIndex] = maxValuePoint;
                        }
                    }
                }
            }

            // The summary point is unchanged here; only the next player's line points were
            // altered.
            summarizingScoreLine.ScorePoints[pointIndex] = summarizingScorePoint;
        }

        //Подсчет суммы очков
        for (int pointIndex = 1; pointIndex <= GameConstants.PlayersCount; pointIndex++)
        {
            var summarizingScorePoint = summarizingScoreLine.ScorePoints[pointIndex];
            var premiumIndex = -1;
            var premiumValue = 0;

            if (isPoolComplete && summarizingScorePoint.TakenSuccess)
            {
                var previousPointIndex = (pointIndex) - 1 + GameConstants.PlayersCount;
                    // Previous player in cyclic order: with 4 players, player 1 gives (1 - 1 + 4 -
                    // 1) % 4 + 1 = 4.
                    previousPointIndex = (previousPointIndex - 1) % GameConstants.PlayersCount + 1;
                Debug.Log("Выписывание взятки");
                // The premium is looked for only when the previous player lacks TakenSuccess, and
                // unlike the searches above this one does not skip debited points.
                if (!summarizingScoreLine.ScorePoints[previousPointIndex].TakenSuccess)
                {
                    //Ищем максимальное значение очков трезвых игроков 
                    for (int lineIndex = 0; lineIndex < lines.Count - 1; lineIndex++)
                    {
                        if (lines[lineIndex].ScorePoints[pointIndex].Score >= 100)
                        {
                            if (lines[lineIndex].ScorePoints[pointIndex].Score >= premiumValue)
                            {
                                premiumValue = lines[lineIndex].ScorePoints[pointIndex].Score;
                                premiumIndex = lineIndex;
                                Debug.Log("Выписывание взятки premiumIndex: " + premiumValue);
                            }
                        }
                    }
                }
            }
            var sumValue = 0;

            // Plain sum of every point of this player that is not debited.
            for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
            {
                if (!lines[lineIndex].ScorePoints[pointIndex].Debited)
                {
                    sumValue += lines[lineIndex].ScorePoints[pointIndex].Score;
                }
            }

            if (isPoolComplete && summarizingScorePoint.TakenSuccess && premiumIndex >= 0)
            {
                var premiumPoint = lines[premiumIndex].ScorePoints[pointIndex];

                premiumPoint.Premium = true;

                lines[premiumIndex].ScorePoints[pointIndex] = premiumPoint;
                // The premium score is added on top of the sum, so an undebited premium point
                // counts twice. Example: undebited 100 and 200 with premium 200 give 100 + 200 +
                // 200 = 500.
                sumValue += premiumValue;
            }


            summarizingScorePoint.Score = sumValue;

            summarizingScoreLine.ScorePoints[pointIndex] = summarizingScorePoint;
        }

        // Filler Normal lines built with the true flag bring an unfinished pool up to length
        // lines.
        for (int i = 0; i < missingLines; i++)
        {

            lines.Add(new ScoreLine(true, ScoreLineType.Normal));
        }

        // The summary must come last, because InterpreteScore reads it from the end of the
        // returned list.
        lines.Add(summarizingScoreLine);

        return lines;
    }
}
