/*
 * Runs a kitchen level with three cooking routines, chosen by SelectFood: salad (index 0), juice
 * (index 1) or sandwich (any other index). Each step is a public handler that receives a
 * CollisionTriggerTool when a dragged item touches a collider. The handler switches scene children
 * on or off, attaches a one-shot callback to the drager's OnTweenOverAction and calls
 * BackPosition. That callback starts the next step with particles, a sound, a newly enabled food
 * item and a hand tip. All three routines end in WalkIn, after which OnBtnEat is pressed
 * repeatedly until WalkOut calls CheckLevelComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using DG.Tweening;

/// <summary>
/// Knives are handed over in a chain: the salad uses knife1, then knife2 after OnHoverTool8 swaps
/// them. The sandwich uses knife3, then knife4 (OnHoverTool5), then knife5 (OnHoverTool2). Each
/// knife's cutting handler relies on the fields below.
/// </summary>
public class Level5PageViewController : BaseView
{
    /// <summary>
    /// No code in this class assigns these public references, so each one must be set on the
    /// component before the handlers run.
    /// </summary>
    [Space]
    public SpriteRenderer bg;
    public Transform cotainer;
    public Transform saladLayer;
    public Transform juiceLayer;
    public Transform sandwichLayer;
    public Transform boy;
    public Transform girl;
    public Transform salad;

    /// <summary>
    /// lettuce1 and its helpers belong to the salad; lettuce2 belongs to the sandwich. OnHoverTool3
    /// picks one of them based on m_MenuIndex.
    /// </summary>
    public Transform lettuce1, lettuce2;
    public Transform whitecheese;
    public Transform ham;
    public Transform cheese;
    public Transform plate;
    public Transform topBread;
    public Transform bottomBread;
    public Transform jam;

    public RectTransform saladui;
    public RectTransform juiceui;
    public RectTransform sandwichui;

    public RectTransform knife1;
    public RectTransform knife2;
    public RectTransform knife3;
    public RectTransform knife4;
    public RectTransform knife5;

    public RectTransform lettuceTool1;
    public RectTransform lettuceTool2;
    public RectTransform lettuceTool3;
    public RectTransform lettuceTool4;
    public RectTransform whitecheeseTool1;
    public RectTransform whitecheeseTool2;
    /// <summary>
    /// The juice-machine parts (cup, machineswitch, cover, btnCover) are only touched by the juice
    /// routine: OnBtnCover, OnBtnSwitch and the fruit handlers.
    /// </summary>
    public RectTransform cup;  
    public RectTransform machineswitch;
    public RectTransform cover;
    public RectTransform btnCover;  
    public RectTransform muggrapefruit; 
    public RectTransform mugstrawberry;
    public RectTransform mugcherrytomatoes;
    /// <summary>
    /// juicewater is lowered 25 local units on each OnBtnEat press of the juice routine.
    /// </summary>
    public RectTransform juicewater;
    public RectTransform hamTool;  
    public RectTransform cheeseTool;
    public RectTransform btnEat;

    /// <summary>
    /// Set only by SelectFood. It is 0 for salad, 1 for juice and any other value for sandwich, and
    /// OnHoverTool3 and OnBtnEat branch on it.
    /// </summary>
    private int m_MenuIndex;
    /// <summary>
    /// Counts OnBtnEat presses. It is incremented after the branch runs and is never reset here, so
    /// each branch sees 0 on its first press.
    /// </summary>
    private int m_EatStep;
    /// <summary>
    /// Works as a stroke arming flag for every cutting handler: Collider1 sets it to 1 and
    /// Collider2 consumes it. OnBtnCover reuses it as a press counter, which assumes it is 0 when
    /// the juice routine begins.
    /// </summary>
    private int m_KnifeStep;
    /// <summary>
    /// Counts completed strokes in the current cutting handler. The lettuce and white cheese
    /// handlers use only 0 and 1, the ham handler counts to 3, and the cheese handler also uses it
    /// as a child index.
    /// </summary>
    private int m_CutCount;
    /// <summary>
    /// Counts pieces dropped for the current ingredient. Two pieces finish the lettuce and white
    /// cheese steps.
    /// </summary>
    private int m_PieceCount;
	// Use this for initialization
    public void Init()
    {
        // Reads the background from the sprites that BasePageManager has already loaded, so those
        // sprites must exist before Init is called.
        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/kitchenbg.jpg"];
    }
    public void ShowLisa()
    {
       
    }
    public void SelectFood(int index)
    {
        // Saved for later branching in OnHoverTool3 and OnBtnEat. cotainer is shown for every
        // routine.
        m_MenuIndex = index;
        cotainer.gameObject.SetActive(true);

        if (index == 0)
        {
            saladLayer.gameObject.SetActive(true);
            saladui.gameObject.SetActive(true);
            // The salad starts from food[2]. The hand tip waits for the tween below to finish.
            Level5PageManager.Instance.uiController.food[2].enabled = true;
            // Moving the layer to its own position changes nothing on screen and serves only as a
            // 2-second delay before the hand tip appears.
            saladLayer.DOMove(saladLayer.position, 2).OnComplete(()=>{
                Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[2].transform.position, saladLayer.Find("board").position, 1f);
            });
        }
        else if (index == 1)
        {
            juiceLayer.gameObject.SetActive(true);
            juiceui.gameObject.SetActive(true);
            // The juice routine has no starting hand tip. The player's first action is pressing
            // btnCover, which leads to OnBtnCover.
            btnCover.gameObject.SetActive(true);
        }
        else
        {
            sandwichLayer.gameObject.SetActive(true);
            sandwichui.gameObject.SetActive(true);
            // Waits 2 s, then slides the loose bread onto plate child 0 over 1 s. It then swaps
            // the loose bread for that plate child, so plate children 0 to 5 become the stacked
            // sandwich layers.
            bottomBread.DOMove(plate.GetChild(0).position, 1).SetDelay(2).OnComplete(()=>{
                AudioManager.Instance.PlaySoundEffect("sport/Bread fall");
                bottomBread.gameObject.SetActive(false);
                plate.GetChild(0).gameObject.SetActive(true);
                 Level5PageManager.Instance.uiController.food[2].enabled = true;
                Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[2].transform.position, sandwichLayer.Find("board").position, 1f);
            });
        }
    }
    // 生菜
    public void OnHoverLettuce1(CollisionTriggerTool tool)
    {
        // The tip is hidden on any contact, even one that goes on to be ignored below.
        Level5PageManager.Instance.uiController.HideHandTip();
        // One stroke must touch Collider1 and then Collider2. Reaching Collider2 without first
        // touching Collider1 does nothing, and any other collider is ignored.
        if (tool.currentCollider.name == "Collider1")
        {
            m_KnifeStep = 1;
            return;
        }
        else if (tool.currentCollider.name == "Collider2")
        {
            if (m_KnifeStep == 1)
            {
                // Disarms the flag so the next stroke must pass Collider1 again.
                m_KnifeStep = 0;
                AudioManager.Instance.PlaySoundEffect("sport/cut");
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // m_CutCount counts cuts here. The first cut gives one piece and the second cut gives
        // the second piece and sends the knife home. The same field is reused by the other cutting
        // steps, so it must be back at 0 before each new ingredient.
        if (m_CutCount == 0)
        {
            m_CutCount = 1;
            lettuceTool1.gameObject.SetActive(true);
            lettuce1.GetChild(0).gameObject.SetActive(false);
            lettuce1.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            lettuceTool2.gameObject.SetActive(true);
            lettuce1.GetChild(1).gameObject.SetActive(false);
            lettuce1.GetChild(2).gameObject.SetActive(true);
            // Removing the handler before adding it keeps a single subscription even if this
            // branch runs more than once, so the callback cannot fire twice.
            tool.drager.OnTweenOverAction -= OnLettuce1ToolBack;
            tool.drager.OnTweenOverAction += OnLettuce1ToolBack;
            tool.drager.BackPosition();
        }
    }

    private void OnLettuce1ToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnLettuce1ToolBack;
        // Disabling the drag stops this knife from being picked up again after it returns. The
        // next step uses the pieces that lettuceTool1 and lettuceTool2 revealed.
        drager.enabled = false;
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        Level5PageManager.Instance.uiController.ShowHandTip(lettuceTool2.transform.position, salad.position, 1f);
    }

    // 小叶子
    public void OnHoverLeaf(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        // Hides the dragged piece's image at once so it looks as if it landed. The drager object
        // itself is deactivated later, in OnLeafToolBack.
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;

        // The dragged object's name decides which child of the target collider appears: lettuce1
        // shows child 0 and lettuce2 shows child 1. Other names show nothing but still play the
        // sound and return.
        if (tool.transform.name == "lettuce1")
        {
            tool.currentCollider.transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (tool.transform.name == "lettuce2")
        {
            tool.currentCollider.transform.GetChild(1).gameObject.SetActive(true);
        }
        AudioManager.Instance.PlaySoundEffect("sport/Bread fall");
        tool.drager.OnTweenOverAction -= OnLeafToolBack;
        tool.drager.OnTweenOverAction += OnLeafToolBack;
        tool.drager.BackPosition();
    }

    private void OnLeafToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnLeafToolBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);

        // The count rises only after the piece has finished returning, so two returns are needed
        // here; the order of the two drops does not matter.
        m_PieceCount++;
        if (m_PieceCount == 2)
        {
            Level5PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            // Slides the cut lettuce off to world x 6. Only when that finishes are the three
            // shared counters reset and food[7] enabled for the next ingredient.
            lettuce1.DOMoveX(6, 1).OnComplete(()=>{
                m_KnifeStep = 0;
                m_CutCount = 0;
                m_PieceCount = 0;
                lettuce1.gameObject.SetActive(false);
                Level5PageManager.Instance.uiController.food[7].enabled = true;
                Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[7].transform.position, saladLayer.Find("board").position, 1f);
            });
        }
    }

    // 白芝士
    public void OnHoverWhiteCheese(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        if (tool.currentCollider.name == "Collider1")
        {
            m_KnifeStep = 1;
            return;
        }
        else if (tool.currentCollider.name == "Collider2")
        {
            if (m_KnifeStep == 1)
            {
                m_KnifeStep = 0;
                AudioManager.Instance.PlaySoundEffect("sport/cut");
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // Each stroke hides one block of the white cheese and shows its matching drag piece.
        // Unlike the lettuce, no replacement child is shown, and the second stroke returns the
        // knife.
        if (m_CutCount == 0)
        {
            m_CutCount = 1;
            whitecheeseTool1.gameObject.SetActive(true);
            whitecheese.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            whitecheeseTool2.gameObject.SetActive(true);
            whitecheese.GetChild(1).gameObject.SetActive(false);
            tool.drager.OnTweenOverAction -= OnWhiteCheeseToolBack;
            tool.drager.OnTweenOverAction += OnWhiteCheeseToolBack;
            tool.drager.BackPosition();
        }
    }

    private void OnWhiteCheeseToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnWhiteCheeseToolBack;
        drager.enabled = false;
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // The hand tip starts at whitecheeseTool2 because it is the piece revealed last.
        Level5PageManager.Instance.uiController.ShowHandTip(whitecheeseTool2.transform.position, salad.position, 1f);
    }

    // 块块状物体
    public void OnHoverBlock(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;

        // whitecheese1 shows child 2 and whitecheese2 shows child 3 of the collider it lands on.
        // Leaf drops use children 0 and 1.
        if (tool.transform.name == "whitecheese1")
        {
            tool.currentCollider.transform.GetChild(2).gameObject.SetActive(true);
        }
        else if (tool.transform.name == "whitecheese2")
        {
            tool.currentCollider.transform.GetChild(3).gameObject.SetActive(true);
        }
        AudioManager.Instance.PlaySoundEffect("sport/Bread fall");
        tool.drager.OnTweenOverAction -= OnBlockToolBack;
        tool.drager.OnTweenOverAction += OnBlockToolBack;
        tool.drager.BackPosition();
    }

    private void OnBlockToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnBlockToolBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        // Counted after the return, as in OnLeafToolBack. Two returns trigger the slide-off below.
        m_PieceCount++;
        // This shares m_PieceCount with the lettuce step and relies on its reset to 0. Two blocks
        // complete the step.
        if (m_PieceCount == 2)
        {
            Level5PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            // After the cheese slides off, the counters are cleared and food[6] becomes active.
            // Its hand tip points at bowl2 and lasts 2 s, where the others last 1 s.
            whitecheese.DOMoveX(6, 1).OnComplete(()=>{
                m_KnifeStep = 0;
                m_CutCount = 0;
                m_PieceCount = 0;
                whitecheese.gameObject.SetActive(false);
                Level5PageManager.Instance.uiController.food[6].enabled = true;
                Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[6].transform.position, saladLayer.Find("bowl2").position, 2f);
            });
        }
    }
    // 泡菜刀(直切)
    public void OnHoverTool2(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        // This sandwich step reveals the cheese and its slice holder and swaps knife4 for knife5,
        // which is the knife OnHoverCheese expects.
        cheese.gameObject.SetActive(true);
        cheeseTool.gameObject.SetActive(true);
        knife4.gameObject.SetActive(false);
        knife5.gameObject.SetActive(true);

        tool.drager.OnTweenOverAction -= OnTool2Back;
        tool.drager.OnTweenOverAction += OnTool2Back;
        tool.drager.BackPosition();
    }

    private void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        // ShowHandTip2 takes no positions, unlike ShowHandTip. Every knife-reveal step
        // (OnTool2Back, OnTool3Back, OnTool5Back, OnTool8Back) ends with it.
        Level5PageManager.Instance.uiController.ShowHandTip2();
    }

    // 泡菜刀(横切)
    public void OnHoverTool3(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;

        tool.drager.OnTweenOverAction -= OnTool3Back;
        tool.drager.OnTweenOverAction += OnTool3Back;
        tool.drager.BackPosition();

        // With m_MenuIndex 2 this reveals the sandwich lettuce and enables knife3. Any other
        // index, 0 for salad, reveals lettuce1 and enables knife1.
        if (m_MenuIndex == 2)
        {
            lettuce2.gameObject.SetActive(true);
            knife3.GetComponent<UGUIDrag>().enabled = true;
        }
        else
        {
            lettuce1.gameObject.SetActive(true);
            knife1.GetComponent<UGUIDrag>().enabled = true;
        }
    }
    private void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        Level5PageManager.Instance.uiController.ShowHandTip2();
    }
    // 火腿切片
    public void OnHoverTool5(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        // Reveals the ham and swaps knife3 for knife4. After the lettuce, OnHoverHam is cut with
        // this knife.
        ham.gameObject.SetActive(true);
        knife3.gameObject.SetActive(false);
        knife4.gameObject.SetActive(true);
        tool.drager.OnTweenOverAction -= OnTool5Back;
        tool.drager.OnTweenOverAction += OnTool5Back;
        tool.drager.BackPosition();
    }

    private void OnTool5Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool5Back;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        Level5PageManager.Instance.uiController.ShowHandTip2();
    }
    // 白芝士切片
    public void OnHoverTool8(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        // Reveals the white cheese for the salad and swaps knife1 for knife2, the knife that
        // reaches OnHoverWhiteCheese.
        whitecheese.gameObject.SetActive(true);
        knife1.gameObject.SetActive(false);
        knife2.gameObject.SetActive(true);
        tool.drager.OnTweenOverAction -= OnTool8Back;
        tool.drager.OnTweenOverAction += OnTool8Back;
        tool.drager.BackPosition();
    }

    private void OnTool8Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool8Back;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        Level5PageManager.Instance.uiController.ShowHandTip2();   
    }

    // 蓝莓
    public void OnHoverBlueBerry(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        // Turning off the tool and its dragging during the 0.1 s snap means the player cannot grab
        // it again or raise another hover mid-tween. Both are restored in the callback.
        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        // Shows the finished salad object, then hides children 0 to 3 of the collider that was
        // hit. Those are the slots that OnHoverLeaf (children 0 and 1) and OnHoverBlock (children
        // 2 and 3) turn on in their own target colliders.
        salad.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("sport/Bread fall");
        tool.currentCollider.transform.GetChild(0).gameObject.SetActive(false);
        tool.currentCollider.transform.GetChild(1).gameObject.SetActive(false);
        tool.currentCollider.transform.GetChild(2).gameObject.SetActive(false);
        tool.currentCollider.transform.GetChild(3).gameObject.SetActive(false);

        Transform dragTarget = tool.drager.dragTarget;
        dragTarget.DOMove(tool.currentCollider.transform.position, 0.1f).OnComplete(()=>{
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.OnTweenOverAction -= OnBlueBerryToolBack;
            tool.drager.OnTweenOverAction += OnBlueBerryToolBack;
            tool.drager.BackPosition();
        });
    }

    private void OnBlueBerryToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnBlueBerryToolBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // This is the last salad step; WalkIn brings the customer to the table and shows btnEat.
        WalkIn();
    }

    // 生菜
    public void OnHoverLettuce2(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        if (tool.currentCollider.name == "Collider1")
        {
            m_KnifeStep = 1;
            return;
        }
        else if (tool.currentCollider.name == "Collider2")
        {
            if (m_KnifeStep == 1)
            {
                m_KnifeStep = 0;
                AudioManager.Instance.PlaySoundEffect("sport/cut");
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // Same two-stroke cut as OnHoverLettuce1, using lettuce2's children and lettuceTool3 and
        // lettuceTool4.
        if (m_CutCount == 0)
        {
            m_CutCount = 1;
            lettuceTool3.gameObject.SetActive(true);
            lettuce2.GetChild(0).gameObject.SetActive(false);
            lettuce2.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            lettuceTool4.gameObject.SetActive(true);
            lettuce2.GetChild(1).gameObject.SetActive(false);
            lettuce2.GetChild(2).gameObject.SetActive(true);
            tool.drager.OnTweenOverAction -= OnLettuce2ToolBack;
            tool.drager.OnTweenOverAction += OnLettuce2ToolBack;
            tool.drager.BackPosition();
        }
    }

    private void OnLettuce2ToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnLettuce2ToolBack;
        drager.enabled = false;
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // The hand tip targets the plate because sandwich leaves drop there.
        Level5PageManager.Instance.uiController.ShowHandTip(lettuceTool4.transform.position, plate.position, 1f);
    }

    // 小叶子
    public void OnHoverLeaf2(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;

        if (tool.transform.name == "lettuce3")
        {
            tool.currentCollider.transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (tool.transform.name == "lettuce4")
        {
            tool.currentCollider.transform.GetChild(1).gameObject.SetActive(true);
        }
        AudioManager.Instance.PlaySoundEffect("sport/Bread fall");
        tool.drager.OnTweenOverAction -= OnLeaf2ToolBack;
        tool.drager.OnTweenOverAction += OnLeaf2ToolBack;
        tool.drager.BackPosition();
        // Unlike OnLeafToolBack, the count rises on drop, before the return. The first leaf shows
        // plate child 15. The second hides child 15 and shows child 1, so only one of them is
        // visible at a time.
        m_PieceCount++;
        if (m_PieceCount == 2)
        {
            plate.GetChild(15).gameObject.SetActive(false);
            plate.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            plate.GetChild(15).gameObject.SetActive(true);
        }
    }

    private void OnLeaf2ToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnLeaf2ToolBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        // The count was already updated by OnHoverLeaf2, so the second leaf's return finishes the
        // step here. The first leaf's return does nothing more.
        if (m_PieceCount == 2)
        {
            Level5PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            // The steps are chained: the lettuce slides off, the counters reset, then the jam
            // moves onto plate child 2 and is swapped for it before food[4] is enabled.
            lettuce2.DOMoveX(6, 1).OnComplete(()=>{
                m_KnifeStep = 0;
                m_CutCount = 0;
                m_PieceCount = 0;
                lettuce2.gameObject.SetActive(false);
                jam.DOMove(plate.GetChild(2).position, 1).OnComplete(()=>{
                    AudioManager.Instance.PlaySoundEffect("sport/Bread fall");
                    jam.gameObject.SetActive(false);
                    plate.GetChild(2).gameObject.SetActive(true);
                     Level5PageManager.Instance.uiController.food[4].enabled = true;
                    Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[4].transform.position, sandwichLayer.Find("board").position, 2f);
                });
            });
        }
    }

    // 火腿
    public void OnHoverHam(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        if (tool.currentCollider.name == "Collider1")
        {
            m_KnifeStep = 1;
            return;
        }
        else if (tool.currentCollider.name == "Collider2")
        {
            if (m_KnifeStep == 1)
            {
                m_KnifeStep = 0;
                AudioManager.Instance.PlaySoundEffect("sport/cut");
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // Each completed stroke counts one. On the third stroke the ham is swapped for its slice
        // (hamTool) and the knife is sent back.
        m_CutCount++;
        if (m_CutCount == 3)
        {
            hamTool.gameObject.SetActive(true);
            ham.gameObject.SetActive(false);
            tool.drager.OnTweenOverAction -= OnHamToolBack;
            tool.drager.OnTweenOverAction += OnHamToolBack;
            tool.drager.BackPosition();
        }
    }

    private void OnHamToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnHamToolBack;
        drager.enabled = false;
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        Level5PageManager.Instance.uiController.ShowHandTip(ham.position, plate.position, 1f);
        // Clears the stroke count so OnHoverCheese starts indexing from 0.
        m_CutCount = 0;
    }

    // 火腿切片2
    public void OnHoverHamPiece(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        // Plate child 3 is the ham layer of the stacked sandwich.
        plate.GetChild(3).gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("sport/Bread fall");

        tool.drager.OnTweenOverAction -= OnHamPieceToolBack;
        tool.drager.OnTweenOverAction += OnHamPieceToolBack;
        tool.drager.BackPosition();
    }

    private void OnHamPieceToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnHamPieceToolBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // food[1] is enabled only after the ham slice returns, so the next ingredient cannot be
        // dragged earlier.
        Level5PageManager.Instance.uiController.food[1].enabled = true;
         Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[1].transform.position, sandwichLayer.Find("board").position, 1f);
    }

    // 芝士
    public void OnHoverCheese(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        if (tool.currentCollider.name == "Collider1")
        {
            m_KnifeStep = 1;
            return;
        }
        else if (tool.currentCollider.name == "Collider2")
        {
            if (m_KnifeStep == 1)
            {
                m_KnifeStep = 0;
                AudioManager.Instance.PlaySoundEffect("sport/cut");
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // The index is read before and after the increment. Trace from 0: the first stroke shows
        // slice 0 and hides cheese child 1, the second shows slice 1 and hides child 2, and the
        // third shows slice 2 and hides child 3, then finishes.
        cheeseTool.GetChild(0).GetChild(m_CutCount).gameObject.SetActive(true);
        m_CutCount++;
        cheese.GetChild(m_CutCount).gameObject.SetActive(false);
        if (m_CutCount == 3)
        {
            // Hands dragging from knife5 over to the cut slices, and sends knife5 back.
            cheeseTool.GetComponent<UGUIDrag>().enabled = true;
            knife5.GetComponent<UGUIDrag>().enabled = false;
            tool.drager.OnTweenOverAction -= OnCheeseToolBack;
            tool.drager.OnTweenOverAction += OnCheeseToolBack;
            tool.drager.BackPosition();
        }
    }

    private void OnCheeseToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnCheeseToolBack;
        drager.enabled = false;
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
    }

    // 芝士切片2
    public void OnHoverCheesePiece(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        // Hides the first three children of the dragged slice holder and shows plate child 4, the
        // cheese layer.
        tool.drager.dragTarget.transform.GetChild(0).gameObject.SetActive(false);
        tool.drager.dragTarget.transform.GetChild(1).gameObject.SetActive(false);
        tool.drager.dragTarget.transform.GetChild(2).gameObject.SetActive(false);
        plate.GetChild(4).gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("sport/Bread fall");

        tool.drager.OnTweenOverAction -= OnCheesePieceToolBack;
        tool.drager.OnTweenOverAction += OnCheesePieceToolBack;
        tool.drager.BackPosition();
    }

    private void OnCheesePieceToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnCheesePieceToolBack;
        drager.enabled = false;
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // Completes the sandwich: the cheese slides to x 6, the loose top bread moves onto plate
        // child 5 and is swapped for it, and then WalkIn starts.
        cheese.DOMoveX(6, 1).OnComplete(()=>{
        topBread.DOMove(plate.GetChild(5).position, 1).OnComplete(()=>{
            AudioManager.Instance.PlaySoundEffect("sport/Bread fall");
            topBread.gameObject.SetActive(false);
            plate.GetChild(5).gameObject.SetActive(true);
            WalkIn();
        });
        });

    }

    // 葡萄柚
    public void OnHoverGrapeFruit(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        // Same lock as in OnHoverBlueBerry. The tool stays disabled through both 0.5 s tweens and
        // is re-enabled just before BackPosition.
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform dragTarget = tool.drager.dragTarget;

        // The fruit first moves to the collider it hit, where the drop sound plays. It then moves
        // to the mug marker and is replaced by that marker, muggrapefruit.
        dragTarget.DOMove(tool.currentCollider.transform.position, 0.5f).OnComplete(()=>{
        AudioManager.Instance.PlaySoundEffect("sport/dropfruit");
        dragTarget.DOMove(muggrapefruit.position, 0.5f).OnComplete(()=>{
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        muggrapefruit.gameObject.SetActive(true);
        tool.SetDragEnable(true);
        tool.enabled = true;
        tool.drager.OnTweenOverAction -= OnGrapeFruitToolBack;
        tool.drager.OnTweenOverAction += OnGrapeFruitToolBack;
        tool.drager.BackPosition();
        });
        });
    }

    private void OnGrapeFruitToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnGrapeFruitToolBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        Level5PageManager.Instance.uiController.food[5].enabled = true;
        // Enables food[5] for the next fruit and points its hand tip at the grapefruit marker.
        Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[5].transform.position, muggrapefruit.position, 2f);
    }
    
    // 草莓
    public void OnHoverStrawBerry(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform dragTarget = tool.drager.dragTarget;
        
        // Same two-stage drop as the grapefruit, ending with mugstrawberry shown in place of the
        // fruit.
        dragTarget.DOMove(tool.currentCollider.transform.position, 0.5f).OnComplete(()=>{
            AudioManager.Instance.PlaySoundEffect("sport/dropfruit");
                dragTarget.DOMove(mugstrawberry.position, 0.5f).OnComplete(()=>{
                    tool.drager.dragTarget.GetComponent<Image>().enabled = false;
                    mugstrawberry.gameObject.SetActive(true);
                    tool.SetDragEnable(true);
                    tool.enabled = true;
                    tool.drager.OnTweenOverAction -= OnStrawBerryToolBack;
                    tool.drager.OnTweenOverAction += OnStrawBerryToolBack;
                    tool.drager.BackPosition();
                });
        });
    }

    private void OnStrawBerryToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnStrawBerryToolBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);
        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        Level5PageManager.Instance.uiController.food[3].enabled = true;
        // The hand tip for food[3] uses muggrapefruit as its target.
        Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[3].transform.position, muggrapefruit.position, 2f);
    }

	// 小番茄
    public void OnHoverCherryTomatoes(CollisionTriggerTool tool)
    {
        Level5PageManager.Instance.uiController.HideHandTip();
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform dragTarget = tool.drager.dragTarget;
        
        // Same two-stage drop, ending with mugcherrytomatoes shown.
        dragTarget.DOMove(tool.currentCollider.transform.position, 0.5f).OnComplete(()=>{
        AudioManager.Instance.PlaySoundEffect("sport/dropfruit");
        dragTarget.DOMove(mugcherrytomatoes.position, 0.5f).OnComplete(()=>{
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        mugcherrytomatoes.gameObject.SetActive(true);
        tool.SetDragEnable(true);
        tool.enabled = true;
        tool.drager.OnTweenOverAction -= OnCherryTomatoesToolBack;
        tool.drager.OnTweenOverAction += OnCherryTomatoesToolBack;
        tool.drager.BackPosition();
        });
        });
    }

    private void OnCherryTomatoesToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnCherryTomatoesToolBack;
        drager.enabled = false;
        drager.gameObject.SetActive(false);

        Level5PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // Shows btnCover again. The second press of OnBtnCover closes the machine.
        btnCover.gameObject.SetActive(true);
    }

    public void OnBtnCover()
    {
        AudioManager.Instance.PlaySoundEffect("sport/cover");
        btnCover.gameObject.SetActive(false);
        // m_KnifeStep serves as a press counter here. The first press makes it 1, opens the cover
        // to local (380, 440) and starts the fruit steps with food[0]. Any later press moves the
        // cover to local (0, 100) and shows machineswitch.
        m_KnifeStep ++;
        if (m_KnifeStep == 1)
        {   
            cover.DOLocalMove(new Vector3(380, 440, 0), 1f).OnComplete(() =>
            {
                Level5PageManager.Instance.uiController.food[0].enabled = true;
                Level5PageManager.Instance.uiController.ShowHandTip(Level5PageManager.Instance.uiController.food[0].transform.position, muggrapefruit.position, 1f);
            });
        }
        else
        {
            cover.DOLocalMove(new Vector3(0, 100, 0), 1f).OnComplete(() =>
            {
                machineswitch.gameObject.SetActive(true);
            });
        }
    }

    public void OnBtnSwitch()
    {
        machineswitch.gameObject.SetActive(false);
        // Starting the juiceui Animator here, it keeps running until the first drink press in
        // OnBtnEat turns it off.
        juiceui.GetComponent<Animator>().enabled = true;
        StartCoroutine(StartDrink());
    }

    private void WalkIn()
    {
        // UnlockManager.currentSex decides which character moves. When true, the boy moves to
        // world x 1.5; otherwise the girl moves to x -2. Both moves take 2 s, and btnEat appears
        // only afterwards.
        if (UnlockManager.currentSex)
        {
            boy.DOMoveX(1.5f, 2).OnComplete(() =>
            {
                btnEat.gameObject.SetActive(true);
            });
        }
        else
        {
            girl.DOMoveX(-2, 2).OnComplete(() =>
            {
                btnEat.gameObject.SetActive(true);
            });
        }
    }

    private void WalkOut()
    {
        // Same choice as WalkIn. The boy leaves to x 8 with no sound, while the girl plays a clip
        // and leaves to x 5. Either way, CheckLevelComplete(true) runs only after the move ends.
        if (UnlockManager.currentSex)
        {
            boy.DOMoveX(8, 2).OnComplete(() =>
            {
                Level5PageManager.Instance.CheckLevelComplete(true);
            });
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("girl/lv52");
            girl.DOMoveX(5, 2).OnComplete(() =>
            {
                Level5PageManager.Instance.CheckLevelComplete(true);
            });
        }
    }

    public void OnBtnEat()
    {
        // The button is hidden at once and returned by ResumeEat, so presses cannot stack while a
        // step plays.
        btnEat.gameObject.SetActive(false);
        if (m_MenuIndex == 0)
        {
            AudioManager.Instance.PlaySoundEffect("sport/eat");
            // On the first press, the whole-salad sprite is replaced by its six child pieces. Each
            // press then hides child m_EatStep: presses 1 to 5 hide children 0 to 4 and wait 1 s,
            // and the sixth press hides child 5 and walks out.
            if (m_EatStep ==0)
            {
                salad.GetComponent<SpriteRenderer>().enabled = false;
                for (int i = 0; i < 6; i++)
                {
                    salad.GetChild(i).gameObject.SetActive(true);
                }
            }

            salad.GetChild(m_EatStep).gameObject.SetActive(false);
            if (m_EatStep < 5)
            {
                StartCoroutine(ResumeEat(1f));
            }
            else
            {
                Level5PageManager.Instance.quanpingParticle.Play();
                WalkOut();
            }
        }
        else if (m_MenuIndex == 1)
        {
            AudioManager.Instance.PlaySoundEffect("sport/drink");
            // Each press lowers the juice by 25 units over 1 s. Presses with steps 0 to 5 wait 2
            // s; the seventh press (step 6) walks out after a total drop of 175 units.
            if (m_EatStep == 0)
            {
                juiceui.GetComponent<Animator>().enabled = false;
            }
            juicewater.DOLocalMoveY(juicewater.localPosition.y - 25, 1);
            if (m_EatStep < 6)
            {
                StartCoroutine(ResumeEat(2f));
            }
            else
            {
                Level5PageManager.Instance.quanpingParticle.Play();
                WalkOut();
            }
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("sport/eat");
            if (m_EatStep == 0)
            {
                // On the first press, the six built layers (plate children 0 to 5) are swapped for
                // eating-stage children 6 to 14. Each press hides child m_EatStep + 6: steps 0 to
                // 7 wait 1 s, and the ninth press (step 8) hides child 14 and walks out.
                for (int i = 0; i < 15; i++)
                {
                    if (i < 6)
                    {
                        plate.GetChild(i).gameObject.SetActive(false);
                    }
                    else
                    {
                        plate.GetChild(i).gameObject.SetActive(true);
                    }
                }
            }

            plate.GetChild(m_EatStep + 6).gameObject.SetActive(false);
            if (m_EatStep < 8)
            {
                StartCoroutine(ResumeEat(1f));
            }
            else
            {
                Level5PageManager.Instance.quanpingParticle.Play();
                WalkOut();
            }
        }
        // Incremented after the branch, so every check above uses the count from before this
        // press.
        m_EatStep++;
    }

    private IEnumerator ResumeEat(float time)
    {
        // Shows btnEat again after the given delay. OnBtnEat passes 1 s for food and 2 s for
        // juice.
        yield return new WaitForSeconds(time);
        btnEat.gameObject.SetActive(true);
    }

    private IEnumerator StartDrink()
    {
        // Waits 2.3 s with the mixing music, plays the cover sound, waits 1.7 s, plays the pour
        // sound and waits 4 s. WalkIn therefore starts about 8 s after the switch is pressed.
        AudioManager.Instance.PlayMusic("sport/mix");
        yield return new WaitForSeconds(2.3f);
        AudioManager.Instance.StopMusicByPath("sport/mix");
        AudioManager.Instance.PlaySoundEffect("sport/cover");
        yield return new WaitForSeconds(1.7f);
        AudioManager.Instance.PlaySoundEffect("sport/dropdrink");
        yield return new WaitForSeconds(4f);
        WalkIn();
    }
}
