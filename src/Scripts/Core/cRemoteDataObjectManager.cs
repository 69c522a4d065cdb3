using System.Collections.Generic;
using UnityEngine;
using ElneRex.RemoteData;

public class cRemoteDataObjectManager : MonoBehaviour
{
    public string m_RemoteDataName;

    private cRemoteAssetData m_RemoteAssetData;
    public List<Object> m_RemoteAssets = new List<Object>();

    void Awake()
    {
        Main.RemoteDataObjectManager = this;
    }

    void Start()
    {
        cRemoteData remoteData = Main.RemoteDataManager.GetRemoteDataSetWithName(m_RemoteDataName);
        // Only an asset data set gets registrations. Otherwise assets are only kept in the list.
        if (remoteData != null && remoteData is cRemoteAssetData)
        {
            m_RemoteAssetData = (cRemoteAssetData)remoteData;
            for (int idx = 0, Amount = m_RemoteAssets.Count; idx < Amount; ++idx)
            {
                m_RemoteAssetData.RegisterAsset(m_RemoteAssets[idx]);
            }
        }
    }

    /// <summary>
    /// This will take a reference to a static asset and add it to the remote object manager,
    /// which will allow it to be replaced with a different object variant from the remote data.
    /// 
    /// The application logic will need to be aware of the remote data, or implement the OnAssetVersionChange method
    /// to work correctly, but all db references to the object will be routed through the object manager first to receive
    /// the updated objects from remote data.
    /// </summary>
    /// <param name="remoteAsset">The object to include as a tracked remote object to the set.</param>
    public void AddRemoteAsset(Object remoteAsset)
    {
        // Before Start, assets are only queued in the list, and Start registers them all. After
        // Start, they are registered immediately.
        if (m_RemoteAssetData != null)
        {
            m_RemoteAssetData.RegisterAsset(remoteAsset);
        }

        m_RemoteAssets.Add(remoteAsset);
    }

    void OnDestroy()
    {
        if (m_RemoteAssetData != null)
        {
            // Every asset is unregistered, including ones not added through this component.
            m_RemoteAssetData.UnregisterAllAssets();
        }
    }
    
}
