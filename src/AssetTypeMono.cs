/*
 * Component that copies AssetType's four fields so they are serialized on a GameObject; setValues
 * copies the fields in, and getValue builds a new AssetType from the current values.
 */
using UnityEngine;

[System.Serializable]
public class AssetTypeMono : MonoBehaviour
{
	[SerializeField]
  public string link;
	[SerializeField]
  public int version;
	[SerializeField]
  public string changes;
	[SerializeField]
  public string label;

	// Use this for initialization
	void Start () 
  {
	}
	
    public void setValues(AssetType at)
    {
        link = at.link;
        version = at.version;
        changes = at.changes;
        label = at.label;

    }

    public AssetType getValue()
    {
        return new AssetType() { link = link, version = version, changes = changes, label = label };
    }
}
