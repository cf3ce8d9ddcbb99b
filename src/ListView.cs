//----------------------------------------------
//            ListView
//----------------------------------------------
using UnityEngine;
/// <summary>
/// A paged list view that rotates a small set of panel objects (maps) through the pages: page p is
/// drawn on maps[p % maps.Length], and onShowGoods asks the caller to fill that panel for the page.
/// ChangeShowPage slides the current panel out by one view width or height and the next panel in
/// with Tween2DPosition. isMoving blocks further paging until the incoming tween's OnShowMoveEnd
/// clears it. Drag, forwarded by ListViewContent, turns a drag of more than 80 units into MoveNext
/// or MovePrev. The scroll flag sprite is placed along the scroll back sprite by page fraction, and
/// under WhenPress, Hover and Update hide the scrollbar one second after hovering ends.
/// </summary>
[AddComponentMenu("U2D/UI/ListView")]
[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class ListView : IgnoreTimeScale
{
    public enum Direction
    {
        Horizontal,
        Vertical,
    };

    public enum ShowCondition
    {
        Always,     // 总是显示滚动条
        None,       // 不显示滚动条
        WhenPress   // 拖拽显示滚动条
    }

    //水平或垂直方向滚动
    public Direction scrollDirection = Direction.Vertical;

    //滚动条显示条件
    public ShowCondition showScrolls = ShowCondition.WhenPress;

    //滚动标志面板
    public UISprite scrollFlag;

    //滚动背景面板
    public UISprite scrollBack;

    //显示动画持续时间
    public float duration = 0.5f;

    // 滑动切换后回调事件
    public delegate void OnDragFinished();
    /// <summary>
    /// Raised from OnShowMoveEnd once a slide has fully finished, after isMoving is cleared.
    /// </summary>
    public OnDragFinished onDragFinished;

    public delegate void OnShowGoods(int page);
    /// <summary>
    /// Called with a page number whenever a page is about to be shown: before a slide starts, from
    /// Reset with page 0, and from RefreshShows.
    /// </summary>
    public OnShowGoods onShowGoods;

    /// <summary>
    /// Panels reused in rotation; with 3 maps, page 4 is drawn on maps[1].
    /// </summary>
    public GameObject[] maps;
    

    /// <summary>
    /// Total item count; together with showNumInPage it gives the page count, rounded up.
    /// </summary>
    private int preobTotalNum;
    private int showNumInPage;
    private int curPage;
    private bool isMoving;
    // 移动方向 为正表示后翻页，为负表示前翻页
    private int moveDiretion;
    private Vector3 showPos;

    private UIPanel mPanel;
    /// <summary>
    /// Time.time after which Update ends the pending hide; only meaningful while isHide is true.
    /// </summary>
    private float mhideTime;
    /// <summary>
    /// True while a scrollbar hide is pending, not while the scrollbar is hidden.
    /// </summary>
    private bool isHide = false;

    public UIPanel panel { get { return mPanel; } }

    /// <summary>
    /// Each of these three setters repaints through RefreshShows only when the value actually
    /// changes.
    /// </summary>
    public int PreobTotalNum
    {
        set
        {
            if (preobTotalNum != value)
            {
                preobTotalNum = value;
                RefreshShows();
            }

        }
        get { return preobTotalNum; }
    }

    public int ShowNumInPage
    {
        set
        {
            if (showNumInPage != value)
            {
                showNumInPage = value;
                RefreshShows();
            }

        }
        get { return showNumInPage; }
    }

    public int CurPage
    {
        set
        {
            if (curPage != value)
            {
                curPage = value;
                RefreshShows();
            }
        }
        get { return curPage; }
    }

    public bool IsMoving
    {
        get { return isMoving; }
    }

    void Awake()
    {
        mPanel = GetComponent<UIPanel>();
        // Taken here and not in Start, because dialogs page the list in Create, before Start,
        // and ShowPage then puts the shown panel there.
        if (maps == null || maps.Length < 1)
        {
            showPos = Vector3.zero;
        }
        else
        {
            // The first panel's start position is where StopMoveAni and ShowPage put panels back.
            showPos = maps[0].GetComponent<Transform>().localPosition;
        }
    }

    void Start()
    {
        // The flag is placed before the visibility flags are set, so it sits at the right spot
        // even when it is shown from the start.
        UpdateScrolls();
        if (scrollFlag != null && scrollBack != null)
        {
            scrollFlag.enabled = (showScrolls != ShowCondition.None);
            scrollBack.enabled = (showScrolls != ShowCondition.None);
            // With Always, no hide is pending. Otherwise mhideTime is still 0, so the first Update
            // ends the hide at once. Under WhenPress this disables the scrollbar; under None it is
            // already disabled.
            isHide = (showScrolls != ShowCondition.Always);
        }
    }

    /// <summary>
    /// Snaps the flag to its page position without a tween; Reset uses this, and ChangeShowPage
    /// tweens to the same calcFlagPos result instead.
    /// </summary>
    public void UpdateScrolls()
    {
        if (!mPanel)
        {
            return;
        }

        //设置滚动标志位置
        if (scrollFlag != null && scrollBack != null)
        {
            scrollFlag.GetComponent<Transform>().localPosition = calcFlagPos();
        }
        
    }

    // 计算滚动标志的位置
    private Vector3 calcFlagPos()
    {
        if (null == scrollFlag || null == scrollBack)
        {
            return Vector3.zero;
        }

        // Guards the division by showNumInPage in the page count below.
        if (showNumInPage == 0)
        {
            return Vector3.zero;
        }
        Vector3 sf_posi = scrollFlag.GetComponent<Transform>().localPosition;
        Vector3 sb_posi = scrollBack.GetComponent<Transform>().localPosition;
        Vector3 sf_scal = scrollFlag.GetComponent<Transform>().localScale;
        Vector3 sb_scal = scrollBack.GetComponent<Transform>().localScale;

        if (scrollDirection == Direction.Horizontal)
        {
            float percent = 0;
            // Ceiling of items over page size: 25 items at 10 per page give (25 + 9) / 10 = 3
            // pages, so page 1 yields percent 0.5.
            int maxPage = (preobTotalNum + showNumInPage - 1) / showNumInPage;
            if (maxPage > 1)
            {
                percent = (float)curPage / (float)(maxPage - 1);
            }

            if (percent < 1)
            {
                // 1:1 是相对于边框的比例
                // 左侧有偏移量 x = left +/- 偏移值
                float target = (sb_posi.x - (0.5f - percent) * (sb_scal.x) + sf_scal.x * 0.5f);
                return new Vector3(target, sf_posi.y, sf_posi.z);
            }
            else
            {
                // percent >= 1.0
                // 左侧无偏移量 x = left
                float target = (sb_posi.x - (0.5f - percent) * (sb_scal.x) - sf_scal.x * 0.5f);
                return new Vector3(target, sf_posi.y, sf_posi.z);
            }
        }
        else
        {
            float percent = 0;
            int maxPage = (preobTotalNum + showNumInPage - 1) / showNumInPage;
            if (maxPage > 1)
            {
                percent = (float)curPage / (float)(maxPage - 1);
            }

            if (percent < 1)
            {
                // Vertically the flag moves down as pages advance: at percent 0 its top edge meets
                // the back's top edge, and at percent 1 (next branch) its bottom edge meets the
                // back's bottom edge.
                float target = (sb_posi.y + (0.5f - percent) * (sb_scal.y) - sf_scal.y * 0.5f);
                return new Vector3(sf_posi.x, target, sf_posi.z);
            }
            else
            {
                // percent >= 1.0
                float target = (sb_posi.y + (0.5f - percent) * (sb_scal.y) + sf_scal.y * 0.5f);
                return new Vector3(sf_posi.x, target, sf_posi.z);
            }

        }
    }

    /// <summary>
    /// Finishes a pending hide once its time has passed; only WhenPress actually turns the sprites
    /// off.
    /// </summary>
    void Update()
    {
        if (!isHide)
            return;

        if (Time.time < mhideTime)
            return;
        isHide = false;

        if (scrollFlag != null && scrollBack != null && showScrolls == ShowCondition.WhenPress)
        {
            scrollFlag.enabled = false;
            scrollBack.enabled = false;
        }
    }

    public void Hover(bool isHover)
    {
        // Entering shows the scrollbar under WhenPress and cancels any pending hide.
        if (isHover)
        {
            if (scrollFlag != null && scrollBack != null && showScrolls == ShowCondition.WhenPress)
            {
                scrollFlag.enabled = true;
                scrollBack.enabled = true;
                isHide = false;
            }
        }
        else
        {
            // While a slide runs, no hide is scheduled here; OnShowMoveEnd calls Hover(false) when
            // the slide ends.
            if (isMoving == true)
            {
                return;
            }
            isHide = true;
            mhideTime = Time.time + 1.0f;
        }
    }

    //滚动
    public void Drag(Vector2 delta)
    {
       
        if (isMoving == true)
        {
            return;
        }

        // The decision uses the touch's total movement since it began, so a page turns once that
        // passes 80 units. While the slide runs, isMoving makes later drag events return early.
        Vector2 totalVec = (UICamera.currentTouch.totalDelta);
        float totalValue = 0.0f;
        if (scrollDirection == Direction.Horizontal)
        {
            // The horizontal sign is flipped, so dragging left gives a positive value and goes to
            // the next page; vertically, dragging up goes to the next page.
            totalValue = -totalVec.x;
        }
        else
        {
            totalValue = totalVec.y;
        }

        if (Mathf.Abs(totalValue) < 80)
        {
            return;
        }

        if (totalValue > 0)
        {
            MoveNext();
        }
        else
        {
            MovePrev();  
        }
    }

    //滚动上一页
    public void MovePrev()
    {
        //判断是否还有上一页
        ChangeShowPage(curPage - 1, duration);
    }

    //滚动下一页
    public void MoveNext()
    {
        //判断是否还有下一页
        ChangeShowPage(curPage + 1, duration);
    }

    // 滚动到指定页面
    // toPage ： 指定页面
    // duration : 动画时长
    private void ChangeShowPage(int toPage, float duration)
    {
        // Nothing happens while a slide is running, when the target is already current, or when
        // the page size is zero.
        if (isMoving == true || toPage == curPage || showNumInPage == 0)
        {
            return;
        }
        // Same rounded-up page count as calcFlagPos, kept non-negative.
        int totalPage = Mathf.Max(0, (preobTotalNum + showNumInPage - 1) / showNumInPage);
        GameObject hidePanel;
        GameObject showPanel;
        float moveDis;
        if (scrollDirection == Direction.Horizontal)
        {
            // The slide distance is the panel's clip width (z) or height (w), so the outgoing
            // panel leaves the view by exactly one view size.
            moveDis = mPanel.clipRange.z;
        }
        else
        {
            moveDis = mPanel.clipRange.w;
        }

        // 小于0表示上一页，否则下一页 总页数 - 1 表示最后一页
        int importIndex = 0;
        int exportIndex = 0;
        // Only the sign of toPage - curPage matters: each call moves exactly one page, so curPage
        // 2 with toPage 5 ends at page 3.
        if (toPage > curPage)
        {
            // At the last page this is a no-op; with zero items totalPage is 0 and every forward
            // move returns here.
            if (curPage >= totalPage - 1)
                return;

            exportIndex = curPage % maps.Length;
            // curPage changes before the callbacks and tweens, so onShowGoods and calcFlagPos
            // below already see the new page.
            curPage += 1;
            importIndex = curPage % maps.Length;

            moveDiretion = 1;
        }
        else if (toPage < curPage)
        {
            if (curPage == 0)
                return; 
            // Going back negates the distance, so the incoming panel enters from the opposite side
            // and the outgoing one leaves the other way.
            moveDis = -moveDis;
            exportIndex = curPage % maps.Length;
            curPage -= 1;
            importIndex = curPage % maps.Length;

            moveDiretion = -1;
        }

        hidePanel = maps[exportIndex];
        showPanel = maps[importIndex];
        // The incoming panel is activated and placed one view size beyond the outgoing panel's
        // position, to the right when moving forward.
        showPanel.SetActive(true);
        Vector3 hidePosition = hidePanel.GetComponent<Transform>().localPosition;

        if (scrollDirection == Direction.Horizontal)
        {
            showPanel.GetComponent<Transform>().localPosition = new Vector3(hidePosition.x + moveDis,
                                                                        hidePosition.y,
                                                                        hidePosition.z);

            // The new page is filled before the slide starts, so its content is visible while it
            // moves in.
            if (onShowGoods != null)
            {
                // 触发显示物品事件
                onShowGoods(curPage);
            }
            // Set before the tweens start and cleared only by OnShowMoveEnd or StopMoveAni.
            isMoving = true;
           
            Tween2DPosition tw = Tween2DPosition.Begin(hidePanel,
                                                    duration,
                                                    new Vector3(hidePosition.x - moveDis,
                                                    hidePosition.y,
                                                    hidePosition.z)
                                                   );
            // Both tweens share the duration: the outgoing panel is deactivated when its tween
            // ends, and the incoming tween's end releases the lock.
            tw.onFinished = OnHideMoveEnd;
            tw = Tween2DPosition.Begin(showPanel,
                                                    duration,
                                                    hidePosition
                                                    );
            tw.onFinished = OnShowMoveEnd;

            if (scrollFlag != null && scrollBack != null)
            {
                // calcFlagPos reads the already updated curPage, so the flag tweens to the new
                // page's spot.
                Tween2DPosition.Begin(scrollFlag.GetComponent<Transform>().gameObject,
                                                            duration,
                                                            calcFlagPos());
            }
        }
        else
        {
            // Vertically the next page starts one view height below and the outgoing panel moves
            // up.
            showPanel.GetComponent<Transform>().localPosition = new Vector3(hidePosition.x,
                                                                        hidePosition.y - moveDis,
                                                                        hidePosition.z);


            if (onShowGoods != null)
            {
                onShowGoods(curPage);
            }

            isMoving = true;

            Tween2DPosition tw = Tween2DPosition.Begin(hidePanel,
                                                    duration,
                                                    new Vector3(hidePosition.x,
                                                    hidePosition.y  + moveDis,
                                                    hidePosition.z)
                                                   );
            tw.onFinished = OnHideMoveEnd;
            tw = Tween2DPosition.Begin(showPanel,
                                                    duration,
                                                    hidePosition
                                                    );
            tw.onFinished = OnShowMoveEnd;

            if (scrollFlag != null && scrollBack != null)
            {
                Tween2DPosition.Begin(scrollFlag.GetComponent<Transform>().gameObject,
                                                            duration,
                                                            calcFlagPos());
            }
        }
    }

    void OnHideMoveEnd(UITweener t)
    {
        t.GetComponent<Transform>().gameObject.SetActive(false);
    }

    void OnShowMoveEnd(UITweener t)
    {
        // The hide is scheduled only after isMoving is cleared, because Hover(false) returns early
        // while a slide runs.
        isMoving = false;
        Hover(false);
        if (onDragFinished != null)
            onDragFinished();
    }

    private void ShowPage()
    {
        // Snaps to the current page without tweens: only its panel stays active, and it is placed
        // at showPos.
        int showIndex = curPage % maps.Length;
        for (int i = 0; i < maps.Length; i++)
        {
            if (i != showIndex)
                maps[i].SetActive(false);
            else
            {
                maps[i].GetComponent<Transform>().localPosition = showPos;
                maps[i].SetActive(true);
            }
        }
    }

    // 重置控件 此操作会将ListView重置到第一页 
    public void Reset(int totalNum)
    {
        // Sets the field directly, skipping the setter's RefreshShows.
        preobTotalNum = totalNum;
        GameObject showMap = maps[curPage % maps.Length];
        // maps[0] takes over the position of the panel in view. The shown panel is deactivated
        // before maps[0] is activated, so when they are the same object it ends up active.
        maps[0].GetComponent<Transform>().localPosition = showMap.GetComponent<Transform>().localPosition;
        showMap.SetActive(false);
        maps[0].SetActive(true);

        curPage = 0;

        UpdateScrolls();

        if (onShowGoods != null)
        {
            onShowGoods(curPage);
        }

    }

    // 刷新控件，该方法不会改变ListView的视图位置，但会判断当前视图位置是否有效，是否需要跳转
    public void RefreshShows()
    {
        if (showNumInPage == 0)
            return;

        // Index of the current page's first item; if it is past the total, the view jumps to the
        // last valid page.
        int start = curPage * showNumInPage;
        if (start < preobTotalNum)
        {
            if (onShowGoods != null)
            {
                onShowGoods(curPage);
            }
        }
        else
        {
            // With 25 items at 10 per page and curPage 4, start 40 is past 25, so the page becomes
            // (25 - 1) / 10 = 2. With zero items, integer division gives page 0.
            int property_page = (PreobTotalNum - 1) / showNumInPage;
            GameObject showMap = maps[curPage % maps.Length];
            Vector3 pos = showMap.GetComponent<Transform>().localPosition;
            showMap.SetActive(false);
            GameObject hideShow = maps[property_page % maps.Length];
            hideShow.GetComponent<Transform>().localPosition = pos;
            if (onShowGoods != null)
            {
                onShowGoods(property_page);
            }
            hideShow.SetActive(true);
            curPage = property_page;
        }
        // Runs in both branches, so the current panel always ends at showPos with all other panels
        // hidden.
        ShowPage();
    }

    // 停止移动动画
    public void StopMoveAni()
    {
        if (!isMoving)
        {
            return ;
        }

        // curPage already points at the incoming page, so stepping back by moveDiretion finds the
        // outgoing one.
        GameObject hideMap = maps[(curPage - moveDiretion) % maps.Length];
        GameObject showMap = maps[(curPage) % maps.Length];
        UITweener tween = hideMap.GetComponent<UITweener>();
        if (null != tween)
        {
            // Disabled tweens never reach onFinished, so this method clears isMoving itself, and
            // onDragFinished is not raised for the interrupted slide.
            tween.enabled = false;
        }
        hideMap.GetComponent<Transform>().localPosition = showPos;
        hideMap.SetActive(false);

        tween = showMap.GetComponent<UITweener>();
        if (null != tween)
        {
            tween.enabled = false;
        }
        showMap.GetComponent<Transform>().localPosition = showPos;
        showMap.SetActive(true);

        isMoving = false;
    }
}
