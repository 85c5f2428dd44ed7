/*
 * Prepares the loading page. After a 0.1 s wait and an unload of unused assets, it spawns a loader
 * prefab: Loading2 when loadingScenes is "End", otherwise Loading3 aimed at loadingScenes. Both
 * loaders are set to auto-load, so they go from fading in straight to loading the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingPageManager : MonoBehaviour
{
	IEnumerator Start () {
        yield return new WaitForSeconds(0.1f);
        Resources.UnloadUnusedAssets();
        if (UnlockManager.loadingScenes == "End")
        {
            GameObject g = Instantiate(Resources.Load<GameObject>("MELRABEX/Loading2"));
            Loading2 loading = g.GetComponent<Loading2>();
            loading.delay = 0.25f;
            loading.isAutoLoad = true;
            loading.StartCoroutine(loading.ShowLoading());
        }else
        {
            GameObject g = Instantiate(Resources.Load<GameObject>("MELRABEX/Loading3"));
            Loading3 loading = g.GetComponent<Loading3>();
            loading.delay = 0.25f;
            loading.isAutoLoad = true;
            // The coroutine runs on the loader's own component, so it keeps going when this page
            // is unloaded.
            loading.nextScene = UnlockManager.loadingScenes;            loading.StartCoroutine(loading.ShowLoading());
        }
	}
}
