/*
 * A drag item for a power-up. A drop on a PowerupHolderHelper hands over the list item's item
 * type, and any other drop plays a wall-hit sound.
 */
using UnityEngine;

public class PowerUpDragNDrop : UIDragDropItem 
{
	public PowerupListItem MyListItem;
	
	/// <summary>
	/// Called when the item is dropped.
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{
		PowerupHolderHelper holder = (surface != null) ? surface.GetComponent<PowerupHolderHelper>() : null;

		if (holder != null)
		{
			holder.dropOnIt(MyListItem.getItem);
		}
		else
		{
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_LaserHitWall, 1.0f);
		}
		
		// The base release handling runs in both cases.
		base.OnDragDropRelease(surface);
	}
}
