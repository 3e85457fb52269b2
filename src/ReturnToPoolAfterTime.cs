/*
 * Returns its object to the pool that allocated it once lifeTime seconds of scaled game time have
 * passed since Start or the last PoolReset.
 */
using UnityEngine;

public class ReturnToPoolAfterTime : MonoBehaviour
{
    public float lifeTime;
    float startTime;
    
    ObjectPool parentPool;
    
    void Start()
    {
        startTime = Time.time;
    }
    
    void PoolReset()
    {
        startTime = Time.time;
    }
    
    void PoolAllocate(ObjectPool pool)
    {
        parentPool = pool;
    }
    
    void Update()
    {
        if (Time.time > startTime + lifeTime)
        {
            parentPool.PoolDestroy(gameObject);
        }
    }
}
