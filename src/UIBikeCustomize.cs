/*
 * Runs the bike shop panel. Activate lists every GSBike prefab found in the Bikes resources,
 * cheapest first, and the paints for the selected bike's type. BikeSelected and PaintSelected
 * change selected and selectedPaint, send BikeChanged to update the preview and recompute
 * totalPrice. Apply charges for the parts not yet bought and saves the bike name. Back sends the
 * saved bike again and returns. OnClose destroys the generated views and unloads unused assets.
 */
using System;using System.Collections;using System.Collections.Generic;using UnityEngine;public class UIBikeCustomize:MonoBehaviour{public UIBikeView BikeViewSource;public UIBikePaintCustomizeView PaintViewSource;public UIGrid BikeGrid;public UIGrid BikePaintGrid;public UILabel moneysLabel;public UILabel price;public UIButton buy;public UIButton apply;public GameObject back;public UILabel PowerLabel;public UILabel JumpLabel;private GSBike selected;private GSBikePaint selectedPaint;private int totalPrice;private void Start(){useGUILayout=false;}
/// <summary>
/// The current bike and paint are the starting selection. Old views are destroyed immediately, so
/// they are gone before the grid is laid out again.
/// </summary>
private void Activate(){selected=GSApp.GetBikeSource();selectedPaint=GSApp.GetPaintSource();updatePrice();foreach(UIBikeView bikeView in GetComponentsInChildren<UIBikeView>()){DestroyImmediate(bikeView.gameObject);}
List<GSBike>bikes=new List<GSBike>();foreach(UnityEngine.Object obj in Resources.LoadAll("Bikes")){GameObject bikeObj=obj as GameObject;GSBike bike=bikeObj.GetComponent<GSBike>();if(bike){bikes.Add(bike);}}
// Bikes are sorted by price in ascending order, and the saved bike is highlighted yellow.
bikes.Sort((x,y)=>{return x.price.CompareTo(y.price);});foreach(GSBike bike in bikes){UIBikeView view=ComponentUtils.Clone(BikeViewSource);view.transform.parent=BikeGrid.transform;view.transform.localPosition=Vector3.zero;view.transform.localRotation=Quaternion.identity;view.transform.localScale=Vector3.one;view.item=bike;if(bike==selected){view.background.color=Color.yellow;}else{view.background.color=Color.white;}}
// BroadcastMessage also reaches this component's own UpdateView, which fills the money and stat
// labels.
BikeGrid.Reposition();gameObject.BroadcastMessage("UpdateView");LoadPaints();}
private void OnClose(){selected=null;selectedPaint=null;foreach(UIBikeView bikeView in GetComponentsInChildren<UIBikeView>()){Destroy(bikeView.gameObject);}
foreach(UIBikePaintCustomizeView obj in BikePaintGrid.GetComponentsInChildren<UIBikePaintCustomizeView>()){Destroy(obj.gameObject);}
Resources.UnloadUnusedAssets();}
/// <summary>
/// Paints are rebuilt for the type of the currently selected bike each time the selection changes.
/// </summary>
private void LoadPaints(){foreach(UIBikePaintCustomizeView bikeView in BikePaintGrid.GetComponentsInChildren<UIBikePaintCustomizeView>()){DestroyImmediate(bikeView.gameObject);}
foreach(GSBikePaint paint in GSBikePaint.LoadPaints(selected.BikeType)){UIBikePaintCustomizeView view=ComponentUtils.Clone(PaintViewSource);view.BikePaint=paint;view.transform.parent=BikePaintGrid.transform;view.transform.localPosition=Vector3.zero;view.transform.localRotation=Quaternion.identity;view.transform.localScale=Vector3.one;view.UpdateView();}
BikePaintGrid.Reposition();}
/// <summary>
/// The "#.#" format writes 3.44 as "3.4", 12 as "12" and 0 as an empty string.
/// </summary>
private void UpdateView(){moneysLabel.text=GSApp.Moneys.ToString();PowerLabel.text=selected.power.ToString();JumpLabel.text=selected.jumpPower.ToString("#.#");foreach(UIBikeView view in GetComponentsInChildren<UIBikeView>()){if(view.item==selected){view.background.color=Color.yellow;}else{view.background.color=Color.white;}}}
/// <summary>
/// Sending the saved bike name returns the preview from an unapplied selection to the owned one.
/// </summary>
private void Back(){Messenger<string>.Invoke("BikeChanged",GSApp.Bike);UI.instance.ShowPanel(back);}
/// <summary>
/// The analytics event is logged with the names of the unbought parts before the coin check, so it
/// is also logged when coins are short.
/// </summary>
private void Apply(){if(selected){if(!selected.Purchased||!selectedPaint.IsBought){List<string>buyObjectNames=new List<string>();if(!selected.Purchased){buyObjectNames.Add(selected.gameObject.name);}
if(!selectedPaint.IsBought){buyObjectNames.Add(selectedPaint.gameObject.name);}
// When both parts are owned, the selection is saved without a charge.
GA.BikeShopPurchase(buyObjectNames.ToArray());if(GSApp.Moneys>=totalPrice){GSApp.Bike=BikeOrPaintedBike();GSApp.Buy(totalPrice);selected.Purchased=true;selectedPaint.IsBought=true;Back();}else{UI.instance.Quest(Localizator.Get(LocalizatorStrings.GetMoreCoins),Localizator.Get(LocalizatorStrings.BikeMoreCoins),(res)=>{if(res){UI.instance.GetMoreCoins();}});}}else{GSApp.Bike=BikeOrPaintedBike();Back();}}}
/// <summary>
/// For example, an unbought bike priced 500 with an unbought paint priced 200 gives 700, shows
/// "$700" and the buy button. When both are owned the total is 0 and apply shows. Without a bike
/// and a paint, both buttons hide.
/// </summary>
private void updatePrice(){price.text=string.Empty;totalPrice=0;if(selected&&selectedPaint){if(!selected.Purchased){totalPrice+=selected.price;}
if(!selectedPaint.IsBought){totalPrice+=selectedPaint.Price;}
if(totalPrice>0){price.text="$"+totalPrice;apply.gameObject.SetActive(false);buy.gameObject.SetActive(true);}else{apply.gameObject.SetActive(true);buy.gameObject.SetActive(false);}}else{buy.gameObject.SetActive(false);apply.gameObject.SetActive(false);}}
/// <summary>
/// A new bike always resets the paint to that bike's default, and the preview switches to it.
/// </summary>
public void BikeSelected(GSBike bike){selected=bike;selectedPaint=GSBikePaint.GetDefautlPaintForBike(selected);Messenger<string>.Invoke("BikeChanged",selectedPaint.gameObject.name);updatePrice();UpdateView();LoadPaints();}
/// <summary>
/// A locked paint with a buyout price asks the player to pay; otherwise only its unlock condition
/// is shown. Paying marks the unlock bought but does not select the paint.
/// </summary>
public void PaintSelected(GSBikePaint bikePaint){if(bikePaint.UnlockComponent&&!bikePaint.UnlockComponent.Unlock.IsUnlocked){if(bikePaint.UnlockComponent.BuyoutPrice>0){UI.instance.Quest(Localizator.Get(LocalizatorStrings.Unlock),string.Format(Localizator.Get(LocalizatorStrings.UnlockPayRequest),bikePaint.UnlockComponent.Unlock.GetDescription(),bikePaint.UnlockComponent.BuyoutPrice),(answer)=>{if(answer){if(!GSApp.HaveEnoughMoney(bikePaint.UnlockComponent.BuyoutPrice)){UI.instance.Quest(Localizator.Get(LocalizatorStrings.GetMoreCoins),string.Format(Localizator.Get(LocalizatorStrings.UnlockMoreCoinsRequest) ,bikePaint.UnlockComponent.BuyoutPrice),(res2)=>{if(res2){UI.instance.GetMoreCoins();}});}else{GSApp.Buy(bikePaint.UnlockComponent.BuyoutPrice);bikePaint.UnlockComponent.Unlock.IsBought=true;}}});}else{UI.instance.Message(Localizator.Get(LocalizatorStrings.Locked),bikePaint.UnlockComponent.Unlock.GetDescription(),null);}
return;}
// The unlocked paint becomes the selection and updates the preview and price, while the bike stays
// the same.
selectedPaint=bikePaint;Messenger<string>.Invoke("BikeChanged",selectedPaint.gameObject.name);updatePrice();}
/// <summary>
/// A paint belongs to the bike when its name's part before the first '_' matches the bike name.
/// With hypothetical names, bike "Cross" and paint "Cross_Red" give "Cross_Red". Any other pair
/// falls back to the bike's default paint name.
/// </summary>
private string BikeOrPaintedBike(){if(selectedPaint.gameObject.name.Split('_')[0]==selected.gameObject.name){return selectedPaint.gameObject.name;}else{return GSBikePaint.GetDefautlPaintNameForBike(selected);}}}
