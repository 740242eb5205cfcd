/*
 * Queues actions in a static queue and runs every queued action, skipping nulls, on the main
 * thread during Update; Awake must create the queue before any AddTask call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ThreadDispatcher : MonoBehaviour
{
    public static Queue<Action> _tasks;
    static long taskCount = 0;

    void Awake()
    {
        _tasks = new Queue<Action>();
    }

    public static void AddTask(Action task)
    {
        lock (_tasks)
        {
            taskCount++;
            _tasks.Enqueue(task);
        }
    }
    void Update()
    {
        while (_tasks.Count > 0)
        {
            Action task;
            lock (_tasks)
                task = _tasks.Dequeue();
            if(task != null)
                task();
        }
    }

    public static void ClearQueue()
    {
        _tasks = new Queue<Action>();
    }
}
