/*
 * Walks an avatar through the rooms by itself. A timer calls RunAuto after the set interval.
 * RunAuto casts four forward rays from the corners of the character's outline, then either sets a
 * walk target short of the nearest obstacle or, when the obstacle is close, a turn toward the
 * direction reflected off it. Update drives the motor while walk is set and eases the yaw while
 * turn is set. In auto mode, when one motion ends and the other is not running, RunAuto is called
 * again, so the walk continues without the timer. ReTimer leaves auto mode and restarts the timer,
 * and disabling the component stops the timer and all motion.
 */
using UnityEngine;

public class AutoCruiseController : MonoBehaviour
{
    public GameObject sphere;
    //是否自动
    bool auto = false;
    //是否走动
    public bool walk = false;
    //正前方
    Vector3 dir;
    //walk终点
    Vector3 moveTarget;
       //角色控制器
    CharacterController controller;
    //马达
    NetCharacterMotor motor;
    //游戏视角
    NetMouseLook look;
    //计时器
    Intervalometer intervalometer;


    //是否转身
    public bool turn = false;
    //旋转目标
    float rotationTarget;
    //当前旋转
    float rotationCurrent;
    //检测距离
    float gap = 0.5f;
    //转弯碰撞处理距离
    float trunGap = 0.6f;
    //走动速度
    float speed = 0.08f;
    float waitLength = 30;
    float length = 5;
    private void Awake()
    {
        controller = GetComponent<CharacterController>();
        motor = GetComponent<NetCharacterMotor>();
        look = GetComponent<NetMouseLook>();
        // This is a local forward step of length speed; each frame it is rotated by the current
        // facing to give the motor's move direction.
        dir = new Vector3(0, 0, speed);
        intervalometer = NGUITools.AddMissingComponent<Intervalometer>(this.gameObject);
        // The timer calls RunAuto after length seconds.
        intervalometer.Set(length, this, "RunAuto");
    }

    private void OnEnable()
    {
        intervalometer.Start();

    }
    private void OnDisable()
    {
        intervalometer.Stop();
        Stop();
    }

    void Update()
    {

        if (walk)
        {
            motor.inputMoveDirection = transform.rotation * dir;
            // The target height follows the avatar, so arrival is judged on horizontal distance
            // only, within 0.3.
            moveTarget.y = transform.position.y;

            if (Vector3.Distance(transform.position, moveTarget) < 0.3f)
            {
                walk = false;
                motor.inputMoveDirection = Vector3.zero;

                if (auto && !turn)
                {
                    RunAuto();
                }
            }
            
        }
        if (turn)
        {

            // The yaw eases toward the target by a fraction of the remaining angle each frame, and
            // the turn ends within 0.01 degrees of the target.
            rotationCurrent = Mathf.Lerp(rotationCurrent, rotationTarget, Time.deltaTime * 1.5f);
            if (Mathf.Abs(rotationCurrent - rotationTarget) < 0.01f)
            {
                turn = false;
                if (auto && !walk)
                {
                    RunAuto();
                }
            }
            transform.rotation = Quaternion.Euler(new Vector3(0, rotationCurrent, 0));
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
    }

    public void RunAuto()
    {
        Debug.LogError("RunAuto");
        auto = true;

        // A zero normal means none of the four rays hit anything.
        RaycastHit hit = RectDetect();
        if (hit.normal != Vector3.zero)
        {
            Ray ray = new Ray(transform.position, transform.forward);
			//移动停止时，走自动策略  
            intervalometer.Stop();

            // Walking is only started when the point gap short of the hit is farther than the 0.3
            // arrival distance: distance - 0.5 must exceed 0.3, so the hit must be more than 0.8
            // away.
            if (hit.distance > gap + 0.3f)
            {
                TouchTargetEvent(ray.GetPoint(hit.distance - gap));
            }
            else
            {
                // When the obstacle is too close, the avatar turns without walking, toward the
                // forward ray reflected off the hit surface. That direction is measured as a yaw
                // in local space and added to the current facing.
                Vector3 newDir = Vector3.Reflect(ray.direction, hit.normal);
                Vector3 temp = transform.worldToLocalMatrix.
                     MultiplyPoint(newDir + transform.position);

                Quaternion q = Quaternion.FromToRotation(Vector3.forward, temp);
                float a = NGUIMath.WrapAngle(q.eulerAngles.y);
                q = Quaternion.Euler(new Vector3(0, a, 0));
                q = q * transform.rotation;

                rotationTarget = q.eulerAngles.y;
                rotationCurrent = transform.rotation.eulerAngles.y;
                rotationTarget = NGUIMath.WrapAngle(rotationTarget - rotationCurrent) + rotationCurrent;
                turn = true;
            
            }
        }
        else
        {
            Debug.LogError("EEEEEEEEEEEEEEEEEE");
        }
    }


    private RaycastHit RectDetect()
    {
        RaycastHit hit =new RaycastHit();
        // The nearest hit among the four rays wins, and only its distance and normal are copied
        // into the returned hit. If nothing is hit, distance stays infinite and normal stays zero.
        float distance = float.PositiveInfinity;
        Vector3 normal=Vector3.zero;

        Vector3[] vts = GetFourCorner(controller.radius, controller.height);
        for (int i = 0; i < vts.Length; i++)
        {
          //射线起点
            Vector3 from = transform.TransformPoint(vts[i]);
            Ray ray = new Ray(from, transform.forward);
          //射线击中位置
        RaycastHit temp;
        if (Physics.Raycast(ray, out temp)&&distance>temp.distance)
        {
            distance = temp.distance;
            normal=temp.normal;
        }
        }
        hit.distance = distance;
        hit.normal = normal;
        return hit;
    }


    //顺时针：右上角开始
    public Vector3[] GetFourCorner(float radius, float height)
    {
        // The corners are points in the local XY plane at ±radius sideways and ±half the height.
        // Radius 0.5 and height 2 give (0.5,-1,0), (0.5,1,0), (-0.5,1,0) and (-0.5,-1,0).
        Vector3[] vt = new Vector3[4];
        
        float r = radius;
        float h = height/2;

        vt[0] = new Vector3(r, -h, 0);
        vt[1] = new Vector3(r,h , 0);
        vt[2] = new Vector3(-r, h, 0);
        vt[3] = new Vector3(-r, -h, 0);

        return vt;
    }
     /// <summary>
    /// touch goes to target 
    /// </summary>
    public void TouchTargetEvent(Vector3 delta)
    {
        walk = false;
        // The sphere marks the target in the scene.
        sphere.transform.position = delta;
        moveTarget = delta;
        // The direction to the target in local space gives the yaw to add to the current facing.
        Vector3 temp = transform.worldToLocalMatrix.MultiplyPoint(delta);
        temp.Normalize();
        Quaternion q = Quaternion.FromToRotation(Vector3.forward, temp);
        float a = NGUIMath.WrapAngle(q.eulerAngles.y);
        q = Quaternion.Euler(new Vector3(0, a, 0));
        q = q * transform.rotation;

        rotationTarget = q.eulerAngles.y;
        rotationCurrent =transform.rotation.eulerAngles.y;
        // The target is unwrapped next to the current angle so the lerp takes the short way.
        // Example: current 350 and target 10 give WrapAngle(-340) = 20, so the target becomes 370.
        rotationTarget = NGUIMath.WrapAngle(rotationTarget - rotationCurrent) + rotationCurrent;
        // Turn and walk start together, so the avatar walks while it turns.
        turn = true;
        walk = true;
    }

    private void Correction()
    {
    }

    public void ReTimer()
    {
        // Leaving auto mode means a finished walk or turn no longer calls RunAuto, and control
        // waits for the timer again.
        auto = false;
        intervalometer.Start();
    }
    public void Stop()
    {
        motor.inputMoveDirection=Vector3.zero;
        walk = false;
        turn = false;
        
    }


}
