/*
 * Holds one save slot and stores it as a text file with every field encrypted by CR.En on its own
 * line: name, scene, line, the count of local parameters, each local parameter, then the global
 * parameter. LoadString reads the lines back in that order, so the two methods must change
 * together; Load then hands the result to the interpreter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SaveData {
  public string Name;
  public string Scene;
  public int Line;
  
  public string Filename;
  public string GlobalParam;
  public List<string> LocalParam;

  public SaveData() {
    LocalParam = new List<string>();
  }
    
  public string SaveString() {
    return "";
  }

  public void LoadString( StreamReader sr) {
    Name = CR.De(sr.ReadLine());
    Scene = CR.De(sr.ReadLine());
    Line = int.Parse(CR.De(sr.ReadLine()));
    // The count line says how many of the following lines are local parameters. A count of "2"
    // makes the next two lines locals and the third the global parameter.
    int lpsize = int.Parse(CR.De(sr.ReadLine()));
    LocalParam = new List<string>();
    for (int i = 0; i < lpsize; i++) {
      LocalParam.Add(CR.De(sr.ReadLine()));
    }
    GlobalParam = CR.De(sr.ReadLine());
  }

  public void Save() {
    using (StreamWriter sw = new StreamWriter(Filename)) {
      sw.WriteLine(CR.En(Name));
      sw.WriteLine(CR.En(Scene));
      sw.WriteLine(CR.En(Line.ToString()));
      sw.WriteLine(CR.En(LocalParam.Count.ToString()));
      for (int i = 0; i < LocalParam.Count; i++) {
        sw.WriteLine(CR.En(LocalParam[i]));
      }
      sw.WriteLine(CR.En(GlobalParam));
    }
  }

  public void Load() {
    using (StreamReader sr = new StreamReader(Filename)) {
      LoadString(sr);
    }
    // Runs only after every field has been read, so a read that fails leaves the interpreter
    // unchanged; the replay runs with the saved parameters and regions.
    CM.interpreter.Load(Scene, Line, GlobalParam, LocalParam);
  }

}
