/*
 * Applies the upgrade chosen through accept to the selected tower by changing its elID, then
 * refreshes its animation and level.
 */
using UnityEngine;

public class LvlUpAcceptButton : MonoBehaviour
{
	public byte id;

	/// <summary>
	/// elID 0 becomes 2, 7 or 12 for id 0 to 2; any other elID grows by id + 1. At elID 7, ids 2
	/// and 3 swap, so id 2 gives 11, and the swap is written back to the id field.
	/// </summary>
	public void implAccept()
	{
		TowerInfo towerInfo = FindObjectOfType<TowerBuilder>().getTI();
		towerInfo.lvlupAnim();
		FindObjectOfType<TowerBuilder>().destrTF();

		if (towerInfo.elID == 0)
		{
			towerInfo.elID = (byte)(2 + id * 5);
		}
		else
		{
			if(towerInfo.elID == 7)
            {
				if(id==2)id = 3;
				else if (id == 3) id = 2;

			}
			towerInfo.elID += (byte)(id + 1);
		}
		towerInfo.setanimid();

		towerInfo.lvlUp();

	}

	public void accept(int id)
    {
		gameObject.SetActive(true);
		this.id = (byte)id;
	}
}
