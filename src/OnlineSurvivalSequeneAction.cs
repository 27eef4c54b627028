/*
 * Holds a static queue of deferred actions that any OnlineSurvivalSequeneAction component drains
 * on Awake, Start and each FixedUpdate, Update and LateUpdate. addAction enqueues and raises a
 * flag; clearAll drops pending work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class OnlineSurvivalSequeneAction : MonoBehaviour
{
    public bool UpdateOnAwake = true;
    public bool UpdateOnStart = true;

    private static List<System.Action> updateActions = new List<Action>();
    private static bool updateScheduled = false;

    private void Awake()
    {
        if(UpdateOnAwake)
        UpdateAction();
    }
    void Start()
    {
        if(UpdateOnStart)
        UpdateAction();
    }
    private void FixedUpdate()
    {
        UpdateAction();
    }
    private void Update()
    {
        UpdateAction();
    }
    private void LateUpdate()
    {
        UpdateAction();
    }

    void UpdateAction()
    {
        // The flag skips the copy when nothing is queued.
        if (!updateScheduled)
            return;

        // The queue is copied and cleared before running, so actions that enqueue more are run on
        // the next drain, not in this loop.
        updateScheduled = false;
            var actions = updateActions.ToArray();
            updateActions.Clear();

        for (int i = 0; i < actions.Length; i++)
        {
            actions[i]();
        }
    }

    public static void addAction(System.Action newEvent)
    {
        updateActions.Add(newEvent);
        updateScheduled = true;
    }

    public static void clearAll()
    {
        updateActions.Clear();
        updateScheduled = false;
    }
}
