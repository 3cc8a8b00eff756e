/*
 * Keeps five sets of persistent flags (kidoku, CG, BGM, scene and clear) and stores them in
 * SaveData/System.dat. Load runs at start and fills the sets, and Save writes them back. The Add
 * methods only change memory, so nothing persists until Save is called. Each section of the file
 * is a count line followed by that many entry lines; each line goes through CR.En when written and
 * CR.De when read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SystemSave : MonoBehaviour
{
    HashSet<string> kidokuFlag;
    HashSet<string> cgFlag;
    HashSet<string> bgmFlag;
    HashSet<string> sceneFlag;
    HashSet<string> clearFlag;
    string Filename;

    /// <summary>
    /// Registering in Awake sets CM.systemSave before any Start runs; the flags themselves are only
    /// loaded in Start.
    /// </summary>
    void Awake()
    {
        CM.systemSave = this;
    }
    
    // Use this for initialization
    void Start()
    {
        Filename = Application.dataPath + "\\SaveData\\System.dat";
        Load();
    }

    void Load()
    {
        // The sets are created before the file check, so with no file every flag set starts empty
        // instead of null.
        kidokuFlag = new HashSet<string>();
        cgFlag = new HashSet<string>();
        clearFlag = new HashSet<string>();
        bgmFlag = new HashSet<string>();
        sceneFlag = new HashSet<string>();

        if (!File.Exists(Filename)) { return; }
        using (var sr = new System.IO.StreamReader(Filename))
        {
            // Sections must be read in the order Save writes them: kidoku, CG, BGM, scene, clear.
            // A count that is not a number makes int.Parse throw.
            int num = int.Parse(CR.De(sr.ReadLine()));
            for (int i = 0; i < num; i++)
            {
                kidokuFlag.Add(CR.De(sr.ReadLine()));
            }
            num = int.Parse(CR.De(sr.ReadLine()));
            for (int i = 0; i < num; i++)
            {
                cgFlag.Add(CR.De(sr.ReadLine()));
            }

            num =int.Parse(CR.De(sr.ReadLine()));
            for (int i = 0; i < num; i++)
            {
                bgmFlag.Add(CR.De(sr.ReadLine()));
            }

            num = int.Parse(CR.De(sr.ReadLine()));
            for (int i = 0; i < num; i++)
            {
                sceneFlag.Add(CR.De(sr.ReadLine()));
            }
            num = int.Parse(CR.De(sr.ReadLine()));
            for (int i = 0; i < num; i++)
            {
                clearFlag.Add(CR.De(sr.ReadLine()));
            }
        }
    }

    public void AddKidoku(string s)
    {
        kidokuFlag.Add(s);
    }
    public void AddScene(string s)
    {
        sceneFlag.Add(s);
    }

    public void AddCg(string s)
    {
        cgFlag.Add(s);
    }

    public void AddBGM(string s)
    {
        bgmFlag.Add(s);
    }

    public void AddClear(string s)
    {
        clearFlag.Add(s);
    }

    public bool isContainKidoku(string s)
    {
        return kidokuFlag.Contains(s);
    }

    public bool isContainScene(string s)
    {
        // A null or empty scene name counts as unlocked, which LoadSceneDirectButton relies on for
        // buttons with no LockString.
        if(string.IsNullOrEmpty(s)) { return true; }
        return sceneFlag.Contains(s);
    }

    public bool isContainCg(string s)
    {
        return cgFlag.Contains(s);
    }

    public bool isContainBGM(string s)
    {
        return bgmFlag.Contains(s);
    }

    public bool isContainClear(string s)
    {
        return clearFlag.Contains(s);
    }

    public string GetALLClearFlag()
    {
        // Each flag is prefixed with a comma, e.g. flags A and B give ",A,B", and no flags give an
        // empty string.
        string str = "";
        foreach (string s in clearFlag)
        {
            str += ("," + s);
        }
        return str;
    }

    public void Save()
    {
        if(!Directory.Exists(Path.GetDirectoryName(Filename)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Filename));
        }
        // The file is rewritten whole; the count lines let Load know where each section ends.
        using (StreamWriter sw = new StreamWriter(Filename))
        {
            sw.WriteLine(CR.En(kidokuFlag.Count.ToString()));
            foreach (string s in kidokuFlag)
            {
                sw.WriteLine(CR.En(s));
            }

            sw.WriteLine(CR.En(cgFlag.Count.ToString()));
            foreach (string s in cgFlag)
            {
                sw.WriteLine(CR.En(s));
            }


            sw.WriteLine(CR.En(bgmFlag.Count.ToString()));
            foreach (string s in bgmFlag)
            {
                sw.WriteLine(CR.En(s));
            }

            sw.WriteLine(CR.En(sceneFlag.Count.ToString()));
            foreach (string s in sceneFlag)
            {
                sw.WriteLine(CR.En(s));
            }

            sw.WriteLine(CR.En(clearFlag.Count.ToString()));
            foreach (string s in clearFlag)
            {
                sw.WriteLine(CR.En(s));
            }
        }
    }
}
