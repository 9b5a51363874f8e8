/*
 * Prop whose GunPoint holds the weapon model of a gun drop.
 */
using UnityEngine;

public class GunPropController : PropController
{

    public Transform GunPoint;
}
