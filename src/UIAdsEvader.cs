/*
 * Shifts its object down by Delta while enabled and ads are shown, then restores the position
 * stored in Awake when disabled.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;public class UIAdsEvader:MonoBehaviour{private Vector3 defaultPosition;private Transform _transform;public Vector3 Delta=new Vector3(0,55,0);private void Awake(){_transform=transform;defaultPosition=_transform.localPosition;}
private void OnEnable(){if(ProductInfo.Instance.IsShowAd){_transform.localPosition-=Delta;}}
private void OnDisable(){_transform.localPosition=defaultPosition;}}
