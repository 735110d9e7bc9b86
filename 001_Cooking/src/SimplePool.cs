using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool that hands out objects and takes them back, reusing the oldest object in use once the
/// active count reaches maxPoolSize.
/// </summary>
public class SimplePool<T> where T : Object
{
    protected System.Func<T> createFunc;
    protected System.Action<T> actionOnGet;
    protected System.Action<T> actionOnRelease;
    protected System.Action<T> actionOnDestroy;

    protected Stack<T> inactiveObjects = new Stack<T>();
    protected List<T> activeObjects = new List<T>();

    protected int maxPoolSize;
    /// <summary>
    /// Creates defaultCapacity objects up front and releases them. maxPoolSize limits only active
    /// objects, not the inactive stack.
    /// </summary>
    public SimplePool(System.Func<T> createFunc, System.Action<T> actionOnGet, System.Action<T> actionOnRelease, System.Action<T> actionOnDestroy, int defaultCapacity = 10, int maxPoolSize = 30)
    {
        this.createFunc = createFunc;
        this.actionOnGet = actionOnGet;
        this.actionOnRelease = actionOnRelease;
        this.actionOnDestroy = actionOnDestroy;
        this.maxPoolSize = maxPoolSize;
        //populate initial pool for faster gets later
        for (int i = 0; i < defaultCapacity; i++)
        {
            var createdObject = createFunc();
            actionOnRelease(createdObject);
            inactiveObjects.Push(createdObject);
        }
    }

    public T Get()
    {
        T objectToGet;
        //check if any objects are in the pool
        if (inactiveObjects.Count == 0)
        {
            // With an empty stack and maxPoolSize active, the oldest active object is reused, so
            // whoever got it first still holds a reference.
            if (activeObjects.Count < maxPoolSize)
            {
                //create new object since pool is empty
                objectToGet = createFunc();
            }
            else
            {
                //pop first active object and use it
                objectToGet = activeObjects[0];
                activeObjects.RemoveAt(0);

                // Runs the release callback first so the reused object is reset before the get
                // callback.
                actionOnRelease(objectToGet);
                Debug.LogWarning("Reached max pool size");
            }
        }
        else
        {
            //get object from stack
            objectToGet = inactiveObjects.Pop();
        }

        //make it active
        activeObjects.Add(objectToGet);
        //do whatever happens on get
        actionOnGet(objectToGet);

        return objectToGet;
    }

    public void Release(T toRelease)
    {
        // Releasing an object twice pushes it onto the stack twice.
        activeObjects.Remove(toRelease);
        actionOnRelease(toRelease);
        inactiveObjects.Push(toRelease);
    }
}
