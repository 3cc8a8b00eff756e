/*
 * One gallery entry: its page, slot order, thumbnail and image paths.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CGSet  {
  public string Name; 
  public int PageNumber;
  public int Order;
  public ResourcePath thumb;
  public List<ResourcePath> list;
}
