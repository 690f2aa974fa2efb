/*
 * Component linking a scene object to a part id and its AbstractPart.
 */
using UnityEngine;

public class PartInformation : MonoBehaviour 
{
	public int partID;
	
	public AbstractPart Part
	{
		get { return this.part; }
		set { this.part = value; }
	}
	
	private AbstractPart part;
}
