/*
 * Lazily created singleton whose analytics methods for registration, login, user ID and custom
 * events have empty bodies, so each call returns without doing anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AnalysisManager 
{
   private static AnalysisManager _instance;


    public static AnalysisManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnalysisManager();
            }

            return _instance;
        }
    }

  

    public void SetTeaRegister(string chn, bool success)
    {
    }
    
    public void SetTeaLogin(string chn, bool success)
    {
    }

    public void SetUserUniqueID(string uid)
    {
    }
    
    public void TriggerCustomEvent(string eventID, Dictionary<string,string> param)
    {
    }

}
