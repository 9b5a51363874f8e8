/*
 * Loads prefabs from Unity's Resources folders and keeps each result keyed by its path. A path is
 * read only once, whether LoadResource or LoadResourceAsync asks for it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager
{
    private Dictionary<string, GameObject> _resourceDict;

    private static ResourceManager _instance;
    public static ResourceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourceManager();
            }
            return _instance;
        }
    }

    public ResourceManager()
    {
        _resourceDict = new Dictionary<string, GameObject>();
    }

    /// <summary>
    /// Never reassigned in this class, so every load is cached. A failed load caches null, and
    /// later calls return that null without trying again.
    /// </summary>
    private bool _cache = true;

    public GameObject LoadResource(string path)
    {
        if (!_resourceDict.ContainsKey(path))
        {
            GameObject resource = Resources.Load<GameObject>(path);
            if(_cache)
            {
                _resourceDict[path] = resource;
            }
            return resource;
        }
        return _resourceDict[path];
    }

    /// <summary>
    /// The body runs only when the enumerator is driven, for example as a coroutine. A cached path
    /// calls complete straight away; otherwise the callback fires from the request's completed
    /// event. Two requests for the same uncached path both load it.
    /// </summary>
    public IEnumerator LoadResourceAsync(string path, System.Action<GameObject> complete)
    {
        if (!_resourceDict.ContainsKey(path))
        {
            ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>(path);
            resourceRequest.completed += (AsyncOperation operation) =>
            {
                GameObject resource = (GameObject)resourceRequest.asset;
                if (_cache)
                {
                    _resourceDict[path] = resource;
                }
                complete?.Invoke(resource);
            };
            yield return resourceRequest;
        }
        else
        {
            complete?.Invoke(_resourceDict[path]);
        }
    }
}
