/*
 * Releases one model-pool reference for filedID when a Stuff or Furniture object is destroyed;
 * Init sets both fields.
 */
using UnityEngine;

public class SpaceObj_EditorSpace_Qi : MonoBehaviour
{
    public string filedID;
    public ObjectType objectType;

    public void Init(string filedID, ObjectType objectType)
    {
        this.filedID = filedID;
        this.objectType = objectType;
    }

    private void OnDestroy()
    {
        // Decrement is called without first checking that the pool holds filedID; other types do
        // nothing.
        switch (objectType)
        {
            case ObjectType.Stuff:
                LocalData.modelPrefabsCachePool.DecreaseReferenceCount(filedID);
                return;
            case ObjectType.Furniture:
                LocalData.modelPrefabsCachePool.DecreaseReferenceCount(filedID);
                break;
        }
    }
}
