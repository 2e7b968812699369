using UnityEngine;
using Alriria.Core;

public class BaseUIMenuManager : MonoBehaviour {


    //android back 입력시 예외처리 처리할 함수 작성(자식 클래스에서 오버라이딩)
    public virtual bool AndroidBackOnClick(bool forceClose = false)
    {
        // The default accepts the back press with no extra handling; subclasses override it.
        return true;
    }

}
