/*
 * Floor segment. FillSlots turns marker components found in its hierarchy into lists of slot info.
 * Student slots, obstacle slots and obstacle zones are each read into their info type, and then
 * the marker objects are destroyed. The lists stay null until FillSlots runs. The floor's collider
 * is the first one found among its children.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Floor : Sellaria_GameObject
{
    private ATPGameManager _gameManager;

    private List<SlotInfo> _studentSlots;
    private List<ObstacleSlotInfo> _obstacleSlots;
    private List<ObstacleZoneInfo> _obstacleZones;

    private Collider _collider;
    private GameObject _collisionOwnerObject;

    public ATPGameManager GameManager { get { return _gameManager; } set { _gameManager = value; } }
    public Collider Collider { get { return _collider; } }
    public GameObject CollisionOwnerObject { get { return _collisionOwnerObject; } set { _collisionOwnerObject = value; } }

    public List<SlotInfo> StudentSlots { get { return _studentSlots; } }
    public List<ObstacleSlotInfo> ObstacleSlots { get { return _obstacleSlots; } }
    public List<ObstacleZoneInfo> ObstacleZones { get { return _obstacleZones; } }

    protected override void Awake()
    {
        base.Awake();
        _collider = GetComponentInChildren<Collider>();
    }

    public void FillSlots()
    {
        FillSlot(ref _studentSlots, (StudentSlot l) => { return new SlotInfo(l); });
        FillSlot(ref _obstacleSlots, (ObstacleSlot l) => { return new ObstacleSlotInfo(l); });
        FillSlot(ref _obstacleZones, (ObstacleZone l) => { return new ObstacleZoneInfo(l); });
    }

    private void FillSlot<ListType, ComponentType>(ref List<ListType> infoListToFill, Func<ComponentType, ListType> createListItemDelegate)
        where ComponentType : MonoBehaviour
    {
        // Fills each list only once; later calls keep the existing list.
        if (infoListToFill != null)
            return;

        // The true argument includes inactive children.
        ComponentType[] components = gameObject.GetComponentsInChildren<ComponentType>(true);
        infoListToFill = new List<ListType>(components.Length);

        foreach (ComponentType component in components)
        {
            // The info is built before the marker is destroyed; Unity defers Destroy to the end of
            // the frame.
            ListType info = createListItemDelegate(component);
            infoListToFill.Add(info);

            // The whole object holding each marker goes, so markers belong on their own child
            // objects.
            UnityEngine.Object.Destroy(component.gameObject);
        }
    }
}
