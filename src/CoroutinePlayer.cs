/*
 * Coroutine helpers that call a callback once per frame with the progress of a timed run, then
 * call an optional finish callback. All three overloads share one loop: add the frame time, clamp
 * it to the length, report, and yield. They differ in whether the rate is passed raw, shaped by
 * one curve, or spread over several values. A null onRun skips the run and calls onFinish at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class CoroutinePlayer
{
    public delegate void Run(float rate);
    public delegate void MultiRun(List<float> values);
    public delegate void Finish();

    public static IEnumerator Start(float animationSec, Run onRun, Finish onFinish = null)
    {
        if (onRun == null)
        {
            if (onFinish != null)
                onFinish();
            yield break;
        }

        float elapsedSec = 0; 
        do
        {
            elapsedSec += Time.deltaTime;
            // Clamping lets the last frame report a rate of exactly 1, and the exact equality test
            // then ends the loop. The first report already includes one frame's time, so a rate of
            // 0 is never passed.
            if (elapsedSec > animationSec) elapsedSec = animationSec;

            float rate = elapsedSec / animationSec;
            onRun(rate);

            yield return null;
        } while (elapsedSec != animationSec);

        // onFinish runs on the frame after the last report, because the loop yields first.
        if (onFinish != null)
            onFinish();
    }

    public static IEnumerator Start(float animationSec, AnimationCurve curve, float totalValue, Run onRun, Finish onFinish = null)
    {
        if (onRun == null)
        {
            if (onFinish != null)
                onFinish();
            yield break;
        }

        float elapsedSec = 0;
        do
        {
            elapsedSec += Time.deltaTime;
            if (elapsedSec > animationSec) elapsedSec = animationSec;

            float rate = elapsedSec / animationSec;
            // Without a curve the raw rate is passed and totalValue is ignored. With a curve, its
            // value at the rate is scaled by totalValue. Example: a curve giving 0.5 at rate 0.5
            // with totalValue 90 passes 45.
            if (curve == null)
                onRun(rate);
            else
                onRun(curve.Evaluate(rate) * totalValue);

            yield return null;
        } while (elapsedSec != animationSec);

        if (onFinish != null)
            onFinish();
    }

    public static IEnumerator Start(float animationSec, List<AnimationCurve> curves, List<float> totalValues, MultiRun onRun, Finish onFinish = null)
    {
        if (onRun == null)
        {
            if (onFinish != null)
                onFinish();
            yield break;
        }

        float elapsedSec = 0;
        // The values list is sized from totalValues, and the loop walks it; with curves, the two
        // lists must be the same length.
        int cnt = totalValues.Count;
        // The same list is refilled and passed every frame, so onRun sees its values change in
        // place.
        List<float> values = new List<float>();
        for (int i = 0; i < cnt; i++)
            values.Add(0);

        do
        {
            elapsedSec += Time.deltaTime;
            if (elapsedSec > animationSec) elapsedSec = animationSec;

            float rate = elapsedSec / animationSec;
            for (int i = 0; i < cnt; i++)
            {
                // With no curves, each value grows linearly to its total.
                if (curves == null)
                    values[i] = rate * totalValues[i];
                else
                    values[i] = curves[i].Evaluate(rate) * totalValues[i];
            }
            onRun(values);

            yield return null;
        } while (elapsedSec != animationSec);

        if (onFinish != null)
            onFinish();
    }
}
