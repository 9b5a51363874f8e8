/*
 * Keeps a stack of back-button handlers that screens Push and Pop. Escape runs the top handler
 * without removing it. When the stack is empty, it calls the SDK exit, first requesting a
 * full-screen ad if the exit_show_fullscreen config equals 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlackManager : MonoBehaviour
{
    private List<Action> _actions = new List<Action>();

    public GameObject ExitDialog;
    
    private static BlackManager _instance;
    public static BlackManager Instance
    {
        get { return BlackManager._instance; }
    }
    
    private void Awake()
    {
       BlackManager._instance = this;
    }

        
    
        
    
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _black();
        }
    }

    public void Push(Action action)
    {
        _actions.Add(action);
    }

    public void Pop()
    {
        // Removes the most recent handler; calling it with an empty stack throws.
        _actions.RemoveAt(_actions.Count - 1);
    }

    void _black()
    {
        if (_actions.Count > 0)
        {
            _actions[_actions.Count - 1]();

        }else {
            
          
            if(GameConst.Instance.exit_show_fullscreen ==1){
                GameConst.Instance.sdkManager.showFullScreenVideoAd("full_screen",()=>{
                });
                
                GameConst.Instance.sdkManager.exitOppo();
               
               
            }else{
                GameConst.Instance.sdkManager.exitOppo();
            }

        }
    }
}
