/*
 * Paged scroller driven by pointer drags. Pages sit side by side inside content, pageStep apart
 * horizontally, and each page also scrolls vertically within the viewport. A drag locks to one
 * axis on its first movement. Horizontal drags move content, and a long enough swipe changes
 * currentPage and tells the delegate. Vertical drags move the current page and leave it inertia.
 * Once a drag ends, Update continues every page's inertia and eases content to the current page.
 * pages and pagesInertion grow together, so they share indexes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Scroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
	public RectTransform 	content;
	public RectTransform 	viewPort;
	private List<RectTransform>		pages = new List<RectTransform>();
	/// <summary>
	/// Header pages placed in content at the same horizontal steps as pages, with no vertical
	/// scrolling or inertia.
	/// </summary>
	private List<RectTransform> 	pagesTop = new List<RectTransform>();
	
	/// <summary>
	/// Defaults to the screen width in pixels. AddPage and AddTopPage use the value current at the
	/// time of each call.
	/// </summary>
	private float _pageStep = Screen.width;

	public float	pageStep{
		get { return _pageStep; }
		set { _pageStep = value;}
	}

	/// <summary>
	/// Top offset of every page, and also the margin used by both vertical scroll limits.
	/// </summary>
	private float _pageYShift = 0;
	public float	pageYShift{
		get { return _pageYShift; }
		set { _pageYShift = value;}
	}
	
	/// <summary>
	/// True during a drag and before the first one, which keeps Update idle. OnEndDrag clears it.
	/// </summary>
	private bool _startDrag = true;
	/// <summary>
	/// 0 means not chosen yet, 1 vertical, 2 horizontal. OnDrag picks it from the first non-zero
	/// movement.
	/// </summary>
	private int scrollDir;	
	private Vector2 _startPosition = new Vector2();
	private Vector2 _lastPosition = new Vector2();
	private Vector2 realScreenSize;
	/// <summary>
	/// Ratio of this rect's size to screen pixels, which turns pointer movement into UI units. A
	/// 1080-unit-wide rect on a 2160-pixel screen gives 0.5.
	/// </summary>
	private Vector2 scrollSpeedCoef;
	private int currentPage;
	private IScrollDelegate scrollDelegate;
	/// <summary>
	/// One entry per page: x is the starting speed and y the remaining speed, in pointer units per
	/// second.
	/// </summary>
	private List<Vector4> pagesInertion = new List<Vector4>();
	
	void Start(){
		realScreenSize = new Vector2 (GetComponent<RectTransform> ().rect.width, GetComponent<RectTransform> ().rect.height);
		scrollSpeedCoef = new Vector2 (realScreenSize.x/Screen.width, realScreenSize.y/Screen.height);
		Debug.Log ("devuser start scroller");
		Debug.Log ("realScreenSize = {" + realScreenSize.x.ToString()  + "," + realScreenSize.y.ToString() + "}");
		Debug.Log ("ScreenSize = {" + Screen.width.ToString ()  + "," + Screen.height.ToString() + "}");
		Debug.Log ("scrollSpeedCoef = {" + scrollSpeedCoef.x.ToString ()  + "," + scrollSpeedCoef.y.ToString() + "}");
		currentPage = 0;
		// The viewport height becomes 80% of this rect's height. The vertical limits in OnDrag and
		// Update compare pages against it.
		viewPort.sizeDelta = new Vector2 (viewPort.sizeDelta.x, realScreenSize.y * 0.8f);
	}
	
	void Update(){
		if (_startDrag)
			return;

		// A page keeps moving while its remaining speed is above 0.1 and has the same sign as its
		// starting speed. Speed drops by 80% of the starting speed per second, so motion stops
		// within about 1.25 seconds.
		for (int i = 0; i < pagesInertion.Count; i++) {
			if (Mathf.Abs(pagesInertion[i].y) > 0.1){
				if (Mathf.Sign(pagesInertion[i].x) == Mathf.Sign(pagesInertion[i].y)){
					float delta = pagesInertion[i].y * Time.deltaTime;
					pagesInertion[i] = new Vector4(pagesInertion[i].x,pagesInertion[i].y -  pagesInertion[i].x* 0.8f* Time.deltaTime,pagesInertion[i].z,pagesInertion[i].w);
					// Each inertia entry moves its own page.
					if (pages[i].anchoredPosition.y + delta * scrollSpeedCoef.y < pageYShift){
						// The step is shrunk so the page lands exactly on a limit. y never goes
						// below pageYShift, and never goes past the page height minus the viewport
						// height minus pageYShift.
						delta = (pageYShift - pages[i].anchoredPosition.y) /  scrollSpeedCoef.y;
					} else if ((pages[i].sizeDelta.y - viewPort.sizeDelta.y) - pages[i].anchoredPosition.y - delta * scrollSpeedCoef.y < pageYShift){
						delta = - (pageYShift + viewPort.sizeDelta.y + pages[i].anchoredPosition.y - pages[i].sizeDelta.y) / scrollSpeedCoef.y;
					}
					pages[i].anchoredPosition = new Vector2(pages[i].anchoredPosition.x, pages[i].anchoredPosition.y + delta * scrollSpeedCoef.y);
				}
			}
		}
		// Snapping: content is eased toward x = -currentPage*pageStep at 1500 units per second. On
		// page 2 with a step of 1000, content at -1700 gives sign1 = +1 and moves left. If a step
		// would cross -2000, content is placed exactly there.
		if (Mathf.Abs(currentPage * pageStep - Mathf.Abs(content.anchoredPosition.x)) > 0.01) {
			float sign1 = Mathf.Sign(currentPage * pageStep + content.anchoredPosition.x);
			float deltaX = sign1 * 1500 * Time.deltaTime;
			float sign2 = Mathf.Sign(currentPage * pageStep + (content.anchoredPosition.x - deltaX));
			if (sign1 != sign2)
				content.anchoredPosition = new Vector2((-1) * currentPage * pageStep,content.anchoredPosition.y);
			else	
			content.anchoredPosition = new Vector2(content.anchoredPosition.x -deltaX,content.anchoredPosition.y);	
		}
	}
	/// <summary>
	/// numPage must be the index of a page already added.
	/// </summary>
	public Vector2 getPagePosition(int numPage){
		return pages[numPage].anchoredPosition;
	}
	
	public void setDelegate(IScrollDelegate _scrollDelegate){
		scrollDelegate = _scrollDelegate;
	}
	
	/// <summary>
	/// Gives the page its list index and inertia slot together. The page is anchored at the top
	/// centre of content, at x = index*pageStep and y = pageYShift, so the third page with a step
	/// of 720 sits at x = 1440.
	/// </summary>
	public void AddPage(GameObject page){
		RectTransform pRect = page.AddComponent<RectTransform> ();
		pagesInertion.Add (new Vector4(0,0,0,0));
		pages.Add (pRect);
		page.transform.SetParent(this.content.transform);
		page.transform.localScale = new Vector3 (1, 1, 1);
		pRect.pivot = new Vector2 (0.5f, 1);
		pRect.anchorMax = new Vector2 (0.5f, 1);
		pRect.anchorMin = new Vector2 (0.5f, 1);		
		pRect.anchoredPosition = new Vector2 ((pages.Count - 1) * pageStep, pageYShift);
	}
	
	/// <summary>
	/// The page height set here is what the vertical limits measure against the viewport height.
	/// </summary>
	public void setPageSize(Vector2 s, int numPage){
		pages [numPage].sizeDelta = s;
	}

	/// <summary>
	/// Top pages are not counted in pages.Count, so they do not affect the horizontal drag limit or
	/// page switching.
	/// </summary>
	public void AddTopPage(GameObject topPage){
		pagesTop.Add (topPage.AddComponent<RectTransform> ());
		topPage.transform.SetParent(this.content.transform);
		topPage.transform.localScale = new Vector3 (1, 1, 1);
		topPage.GetComponent<RectTransform>().anchoredPosition = new Vector2 ((pagesTop.Count - 1) * pageStep, 0);
	}

	public void AddInToPage(GameObject obj, int numPage){
		obj.transform.SetParent (pages [numPage].transform);
	}
	
	/// <summary>
	/// Setting _startDrag pauses inertia and snapping while the finger is down. scrollDir is reset
	/// so this drag picks its own axis.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData){
		_startPosition = eventData.position;
		_lastPosition = eventData.position;
		scrollDir = 0;
		_startDrag = true;
	}
	
	public void OnDrag(PointerEventData eventData){
		
		Vector2 direction = eventData.position - _lastPosition;
		// Zero movement neither picks the axis nor moves anything.
		if (direction.sqrMagnitude == 0) {
			_lastPosition = eventData.position;
			return;
		}
		// The first moving event only chooses the axis; its own movement is not applied.
		if (scrollDir == 0) {
			if (Mathf.Abs (direction.x) > Mathf.Abs (direction.y)) {
				scrollDir = 2;
			} else {
				scrollDir = 1;
			}
		} else if (scrollDir == 1) {			
			if (pages[currentPage].anchoredPosition.y + direction.y * scrollSpeedCoef.y < pageYShift){
				direction.y = (pageYShift - pages[currentPage].anchoredPosition.y) / scrollSpeedCoef.y ;
			} else if ((pages[currentPage].sizeDelta.y - viewPort.sizeDelta.y) - pages[currentPage].anchoredPosition.y - direction.y * scrollSpeedCoef.y < pageYShift){
				direction.y = - (pageYShift + viewPort.sizeDelta.y + pages[currentPage].anchoredPosition.y - pages[currentPage].sizeDelta.y) / scrollSpeedCoef.y;
			}			
			pages[currentPage].anchoredPosition = new Vector2(pages[currentPage].anchoredPosition.x, pages[currentPage].anchoredPosition.y + direction.y * scrollSpeedCoef.y);
			// Inertia is 60% of this event's movement divided by the frame time, so 12 pixels in a
			// 0.02 s frame gives 360 per second. That value is stored as both the starting and the
			// remaining speed.
			pagesInertion[currentPage] = new Vector4(direction.y * 0.6f / Time.deltaTime,direction.y * 0.6f / Time.deltaTime,0,0);
		} else {
			// Once content is at or past the first page, further rightward drag is ignored. The
			// same holds for leftward drag at or past the last page.
			float scale = 1;
			if (content.anchoredPosition.x >= 0 && direction.x > 0)
				scale = 0;
			else if (content.anchoredPosition.x <= -(pages.Count-1)*pageStep && direction.x < 0)
				scale = 0;
			content.anchoredPosition = new Vector2(content.anchoredPosition.x + direction.x * scrollSpeedCoef.x * scale, content.anchoredPosition.y);	
		}
		
		_lastPosition = eventData.position;
	}
	
	public void OnEndDrag(PointerEventData eventData){
		_startDrag = false;
		// Measured from where the drag started, not from the last event.
		Vector2 direction = eventData.position - _startPosition;
		// Swipes shorter than 5% of the view width change no page, both in pointer pixels. _startDrag
		// is still cleared, so the snap back still runs.
		if (direction.magnitude < Screen.width * 0.05)
			return;
		// Only horizontal drags change page, and one swipe moves at most one page. The delegate is
		// told the new index, so setDelegate must have been called first.
		if (scrollDir == 2) {
			if (currentPage > 0 && direction.x > 0){
				currentPage --;
				scrollDelegate.setPage(currentPage);
			} else if (currentPage < pages.Count -1 && direction.x < 0){
				currentPage ++;
				scrollDelegate.setPage(currentPage);
			}
		}
		
	}	
}
