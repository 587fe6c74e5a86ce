/*
 * Shows a static preview of a bike under this transform and replaces it whenever a BikeChanged
 * message names a bike or painted bike. changeBike removes the previous preview through move and
 * clones the named prefab. It parents the clone here, paints it with that name's paint, then runs
 * ComponentUtils.DestroyChildren for GSBike, GSEngine, Joint, Rigidbody, GSWheel and
 * ParticleEmitter.
 */
using UnityEngine;using System.Collections;public class UIBike:MonoBehaviour{private GameObject bike;private void Start(){useGUILayout=false;changeBike(GSApp.Bike);}
private void OnEnable(){Messenger<string>.AddListener("BikeChanged",changeBike);}
private void OnDisable(){Messenger<string>.RemoveListener("BikeChanged",changeBike);}
private void changeBike(string bikeName){if(bike){Transform oldBikeTrans=bike.transform;StartCoroutine(move(oldBikeTrans,oldBikeTrans.position,oldBikeTrans.position+Vector3.up*10f,0.25f,true));bike=null;}
// Painting comes before the DestroyChildren calls because the Painter is reached through the
// GSBike component. The clone starts 10 units above this transform, and move sets it at this
// transform's position.
GameObject prefab=GSApp.GetBikeSource(bikeName).gameObject;GameObject bikePrefabInstance=ComponentUtils.Clone(prefab);Transform bikeTrans=bikePrefabInstance.transform;bikeTrans.parent=transform;bikeTrans.position=transform.position+Vector3.up*10f;bikeTrans.localRotation=Quaternion.identity;StartCoroutine(move(bikeTrans,bikeTrans.position,transform.position,0.25f,false));bikePrefabInstance.GetComponent<GSBike>().Painter.Paint(GSApp.GetPaintSource(bikeName));ComponentUtils.DestroyChildren<GSBike>(bikePrefabInstance);ComponentUtils.DestroyChildren<GSEngine>(bikePrefabInstance);ComponentUtils.DestroyChildren<Joint>(bikePrefabInstance);ComponentUtils.DestroyChildren<Rigidbody>(bikePrefabInstance);ComponentUtils.DestroyChildren<GSWheel>(bikePrefabInstance);ComponentUtils.DestroyChildren<ParticleEmitter>(bikePrefabInstance);bike=bikePrefabInstance;}
private IEnumerator move(Transform trans,Vector3 from,Vector3 to,float duration,bool destroy){trans.position=to;if(destroy){Destroy(trans.gameObject);}
yield return 0;}}
