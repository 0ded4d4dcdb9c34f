/*
 * Turns up to four players' device states into per-player InputData each frame. Update first binds
 * players to device indices 1 to 5 in SetController. Then DataProcessing reads each bound device
 * into button levels, press edges, an eased move vector with its angle, averaged angle and
 * strength, a double-tap run trigger, and turn values. Bindings live in static arrays, so they
 * outlive this component, and playerInput exposes the working array to other scripts.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    /// <summary>
    /// Working per-player records; Awake publishes this same array through playerInput.
    /// </summary>
    private InputData[] player; //four player
    private int playerNumber = 4;
    private int countNum = 10;
    /// <summary>
    /// Ring-buffer slots for this frame: frameCount indexes the 10-entry angle histories,
    /// frameCount2 the 3-entry strength history.
    /// </summary>
    private int frameCount, frameCount2;

    /// <summary>
    /// Static so device bindings survive a scene reload; 0 means no device, 1 to 5 are GamepadInput
    /// indices.
    /// </summary>
    public static int[] controller;
    public static int[] deadTimes;
    public static InputData[] playerInput;

    void Awake()
    {
        player = new InputData[playerNumber];
        // Allocated only once per run; later Awake calls keep the stored bindings instead of
        // clearing them.
        if (controller == null)
        {
            controller = new int[playerNumber];
            deadTimes = new int[playerNumber];
        }

        for (int k = 0; k < playerNumber; k++)
        {
            player[k] = new InputData();
            // Restores an earlier binding, so a fresh InputData starts on the same device while
            // its button history starts empty.
            if (controller[k] != 0)
            {
                player[k].controller = controller[k];
            }
        }

        playerInput = player;
    }

    void Update()
    {
        SetController();
        DataProcessing();
    }

    private void SetController()
    {
        for (int k = 0; k < playerNumber; k++)
        {
            if (player[k].controller == 0)
            {
                // When several unclaimed devices are active in one frame, each later match
                // overwrites the earlier one. The highest index is kept, and the lower ones stay
                // free for the next player in the loop.
                for (int i = 1; i <= 5; i++)
                {
                    if (!isHavingThisController(i) && GamepadInput.GameInput.GetActiveState((GamepadInput.Index)i))
                    {
                        player[k].controller = i;
                        controller[k] = i;
                    }
                }
            }
            else
            {
                // Seconds since the bound device was last active; any activity resets it to zero.
                player[k].controlTimer += Time.deltaTime;

                if (GamepadInput.GameInput.GetActiveState((GamepadInput.Index)player[k].controller)) player[k].controlTimer = 0;
                else if (player[k].controlTimer > 10)
                {
                    // After ten idle seconds it looks for another active unclaimed device, offset
                    // from the current binding and wrapping within 1 to 5. Bound to 2, the first
                    // candidate is (2+1-1)%5+1 = 3; bound to 5, it is 1. A switch moves the base
                    // for the remaining offsets, and the timer is reset only once the new device
                    // shows activity.
                    for (int i = 1; i < 5; i++)
                    {
                        int j = (player[k].controller + i - 1) % 5 + 1;
                        if (!isHavingThisController(j) && GamepadInput.GameInput.GetActiveState((GamepadInput.Index)j))
                        {
                            player[k].controller = j;
                            controller[k] = j;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checked before every claim so one device is not handed to two players.
    /// </summary>
    private bool isHavingThisController(int n)
    {
        for (int k = 0; k < playerNumber; k++)
        {
            if (n == player[k].controller) return true;
        }
        return false;
    }

    /// <summary>
    /// Runs after SetController in the same Update, so a device claimed this frame is read at once.
    /// </summary>
    private void DataProcessing()
    {
        frameCount = Time.frameCount % countNum;
        frameCount2 = Time.frameCount % 3;

        for (int k = 0; k < playerNumber; k++)
        {
            // Stops at the first unbound player; players after it are not updated this frame, even
            // if bound.
            if (player[k].controller == 0) break;
            GamepadInput.GamepadState tempState = GamepadInput.GameInput.GetState((GamepadInput.Index)player[k].controller, false);

            //Button
            player[k].yesP = tempState.A && !player[k].yes;
            player[k].yes = tempState.A;

            player[k].noP = tempState.B && !player[k].no;
            player[k].no = tempState.B;

            player[k].x = tempState.X;
            player[k].y = tempState.Y;

            // Run is LS, or LT and LB held together, since && binds tighter than ||.
            player[k].runP = (tempState.LS || tempState.LT && tempState.LB) && !player[k].run;
            player[k].run = tempState.LS || tempState.LT && tempState.LB;

            player[k].defendP = (tempState.RS || tempState.RT && tempState.RB) && !player[k].defend;
            player[k].defend = tempState.RS || tempState.RT && tempState.RB;

            // Uses this frame's run, so holding LT with LB counts as run and suppresses jump and
            // squat.
            player[k].jump = tempState.LT && !player[k].run;
            player[k].squat = tempState.LB && !player[k].run;

            // Attack and recover register only while defend (RS, or RT with RB) is off.
            player[k].attackP = tempState.RT && !player[k].defend && !player[k].attack;
            player[k].attack = tempState.RT && !player[k].defend;

            player[k].recoverP = tempState.RB && !player[k].defend && !player[k].recover;
            player[k].recover = tempState.RB && !player[k].defend;

            // A direction comes from the d-pad or from any nonzero sign of the left stick
            // component.
            player[k].leftP = (tempState.Left || tempState.LSAxis.x < 0) && !player[k].left;
            player[k].rightP = (tempState.Right || tempState.LSAxis.x > 0) && !player[k].right;
            player[k].upP = (tempState.Up || tempState.LSAxis.y > 0) && !player[k].up;
            player[k].downP = (tempState.Down || tempState.LSAxis.y < 0) && !player[k].down;

            player[k].left = tempState.Left || tempState.LSAxis.x < 0;
            player[k].right = tempState.Right || tempState.LSAxis.x > 0;
            player[k].up = tempState.Up || tempState.LSAxis.y > 0;
            player[k].down = tempState.Down || tempState.LSAxis.y < 0;

            player[k].menuP = tempState.Back && !player[k].menu;
            player[k].pauseP = tempState.Start && !player[k].pause;

            player[k].menu = tempState.Back;
            player[k].pause = tempState.Start;

            //Scholl
            if (player[k].yes)
            {
                if (player[k].attack)
                {
                    player[k].scholl = -1;
                }
                else if (player[k].recover)
                {
                    player[k].scholl = 1;
                }
                else
                {
                    player[k].scholl = 0;
                }
            }
            else
            {
                player[k].scholl = 0;
            }

            // Device index 5 also reads the Scrollwheel axis, which overrides the button-derived
            // value when nonzero.
            if (player[k].controller == 5)
            {
                if (Input.GetAxis("Scrollwheel") > 0) player[k].scholl = 1;
                else if (Input.GetAxis("Scrollwheel") < 0) player[k].scholl = -1;
            }

            //Move
            if (tempState.LSAxis != Vector2.zero) player[k].move = tempState.LSAxis;
            else
            {
                player[k].move.x = Mathf.MoveTowards(player[k].move.x, tempState.dPadAxis.x, 10 * Time.deltaTime);
                player[k].move.y = Mathf.MoveTowards(player[k].move.y, tempState.dPadAxis.y, 10 * Time.deltaTime);
            }
            // Below magnitude 0.1 the previous angle is kept, so the direction survives releasing
            // the stick.
            player[k].moveD = GetAngle(player[k].move, player[k].moveD);

            // moveA is the mean of the last 10 angles, each taken as its turn from moveD, so
            // angles either side of the 0/360 seam average near it.
            player[k].moveDR[frameCount] = player[k].moveD;
            // Zero-filled history slots count as angle 0 until ten frames have been stored.
            player[k].moveA = 0;
            for (int j = 0; j < countNum; j++)
            {
                player[k].moveA += 1f / countNum * Angle.Minus(player[k].moveDR[j], player[k].moveD);
            }
            player[k].moveA = Angle.Plus(player[k].moveD, player[k].moveA);

            player[k].moveV = GetValue(player[k].move, player[k].moveD);

            player[k].moveVR[frameCount2] = player[k].moveV;
            if (!player[k].runP)
            {
                // Slot (frameCount2+1)%3 holds the strength from two frames ago and
                // (frameCount2+2)%3 the one from last frame.
                float temp1 = player[k].moveVR[(frameCount2 + 1) % 3];
                float temp2 = player[k].moveVR[(frameCount2 + 2) % 3];
                float temp3 = player[k].moveVR[frameCount2];
                // Strengths 1.0, 0.3, 0.9 pass: a drop, then a rise of 0.6 > 0.2. Together with an
                // angle within 45° of moveA, that reads as a double tap in one direction and sets
                // runP.
                if (temp1 > temp2 && temp3 - temp2 > 0.2f && Mathf.Abs(Angle.Minus(player[k].moveD, player[k].moveA)) < 45)
                {
                    player[k].runP = true;
                }
            }

            //Turn
            player[k].turn = tempState.RSAxis;
            player[k].turnD = GetAngle(player[k].turn, player[k].turnD);

            // turnA is the plain arithmetic mean of the ten stored turn angles.
            player[k].turnDR[frameCount] = player[k].turnD;
            player[k].turnA = 0;
            for (int j = 0; j < countNum; j++)
            {
                player[k].turnA += 1f / countNum * player[k].turnDR[j];
            }

            player[k].turnV = GetValue(player[k].turn, player[k].moveD);
        }
    }

    /// <summary>
    /// Returns Angle.GetV2 of the vector, or oriAngle when its length is under 0.1, so small
    /// deflections never change the stored direction.
    /// </summary>
    private float GetAngle(Vector2 vDir, float oriAngle)
    {
        if (vDir.magnitude < 0.1f) return oriAngle;
        return Angle.GetV2(vDir);
    }

    /// <summary>
    /// A zero vector gives 0. Otherwise the magnitude is scaled by |Angle.Sin| inside the 45–135
    /// and 225–315 degree bands and by |Angle.Cos| elsewhere.
    /// </summary>
    private float GetValue(Vector2 vDir, float oriAngle)
    {
        if (vDir == Vector2.zero) return 0;
        float temp = 0;
        float angle = GetAngle(vDir, oriAngle);
        if (angle > 45 && angle < 135 || angle > 225 && angle < 315)
        {
            temp = Angle.Sin(angle);
        }
        else
        {
            temp = Angle.Cos(angle);
        }
        temp = Mathf.Abs(temp);
        return temp * vDir.magnitude;
    }

    /// <summary>
    /// Debug column for player k, one label per field in DrawLabels' row order; unbound players
    /// draw nothing.
    /// </summary>
    private void DrawMoveState(int k)
    {
        if (player[k].controller == 0) return;
        GUILayout.Space(20);
        GUILayout.BeginVertical();
        if (k == 0) GUILayout.Label("Player One       ."); else if (k == 1) GUILayout.Label("Player Two       ."); else if (k == 2) GUILayout.Label("Player Three       ."); else if (k == 3) GUILayout.Label("Player Four       ."); else if (k == 4) GUILayout.Label("Player Five       .");
        GUILayout.Label("" + player[k].yes);
        GUILayout.Label("" + player[k].no);
        GUILayout.Label("" + player[k].x);
        GUILayout.Label("" + player[k].y);
        GUILayout.Label("" + player[k].jump);
        GUILayout.Label("" + player[k].squat);
        GUILayout.Label("" + player[k].attack);
        GUILayout.Label("" + player[k].recover);
        GUILayout.Label("" + player[k].left);
        GUILayout.Label("" + player[k].right);
        GUILayout.Label("" + player[k].up);
        GUILayout.Label("" + player[k].down);
        GUILayout.Label("" + player[k].menu);
        GUILayout.Label("" + player[k].pause);
        GUILayout.Label("" + player[k].run);
        GUILayout.Label("" + player[k].runP);
        GUILayout.Label("" + player[k].defend);
        GUILayout.Label("" + player[k].defendP);
        GUILayout.Label("" + player[k].move.ToString("0.00"));
        GUILayout.Label("" + player[k].moveD.ToString("0.00"));
        GUILayout.Label("" + player[k].moveA.ToString("0.00"));
        GUILayout.Label("" + player[k].moveV.ToString("0.00"));
        GUILayout.Label("" + player[k].turn.ToString("0.00"));
        GUILayout.Label("" + player[k].turnD.ToString("0.00"));
        GUILayout.Label("" + player[k].turnA.ToString("0.00"));
        GUILayout.Label("" + player[k].turnV.ToString("0.00"));
        GUILayout.Label("" + player[k].scholl);
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Debug column of one device's raw state, matching the 19 rows of DrawLabels1 and DrawLabels2.
    /// </summary>
    private void DrawState(GamepadInput.Index controller)
    {
        GUILayout.Space(20);
        GUILayout.BeginVertical();
        GamepadInput.GamepadState state = GamepadInput.GameInput.GetState(controller, false);
        GUILayout.Label("Pad " + controller + "      .");
        GUILayout.Label("" + state.A);
        GUILayout.Label("" + state.B);
        GUILayout.Label("" + state.X);
        GUILayout.Label("" + state.Y);
        GUILayout.Label("" + state.LT);
        GUILayout.Label("" + state.LB);
        GUILayout.Label("" + state.RT);
        GUILayout.Label("" + state.RB);
        GUILayout.Label("" + state.Left);
        GUILayout.Label("" + state.Right);
        GUILayout.Label("" + state.Up);
        GUILayout.Label("" + state.Down);
        GUILayout.Label("" + state.Back);
        GUILayout.Label("" + state.Start);
        GUILayout.Label("" + state.LS);
        GUILayout.Label("" + state.RS);
        GUILayout.Label("" + state.LSAxis.ToString("0.00"));
        GUILayout.Label("" + state.RSAxis.ToString("0.00"));
        GUILayout.Label("" + state.dPadAxis.ToString("0.00"));
        GUILayout.Label("");
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Row headers for DrawMoveState; the blank 80-pixel first row lines up with the player title.
    /// </summary>
    private void DrawLabels()
    {
        GUILayout.BeginVertical();
        GUILayout.Label(" ", GUILayout.Width(80));
        GUILayout.Label("Yes");
        GUILayout.Label("No");
        GUILayout.Label("X");
        GUILayout.Label("Y");
        GUILayout.Label("Jump");
        GUILayout.Label("Squat");
        GUILayout.Label("Attack");
        GUILayout.Label("Recover");
        GUILayout.Label("Left");
        GUILayout.Label("Right");
        GUILayout.Label("Up");
        GUILayout.Label("Down");
        GUILayout.Label("Menu");
        GUILayout.Label("Pause");
        GUILayout.Label("Run");
        GUILayout.Label("RunP");
        GUILayout.Label("Defend");
        GUILayout.Label("DefendP");
        GUILayout.Label("Move");
        GUILayout.Label("MoveD");
        GUILayout.Label("MoveA");
        GUILayout.Label("MoveV");
        GUILayout.Label("Turn");
        GUILayout.Label("TurnD");
        GUILayout.Label("TurnA");
        GUILayout.Label("TurnV");
        GUILayout.Label("Scholl");
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Keyboard and mouse names for DrawState's rows, in the same order as the pad names in
    /// DrawLabels2.
    /// </summary>
    private void DrawLabels1()
    {
        GUILayout.BeginVertical();
        GUILayout.Label(" ", GUILayout.Width(80));
        GUILayout.Label(@"Return\Enter");
        GUILayout.Label(@"Backspace\Del");
        GUILayout.Label("X");
        GUILayout.Label("Y");
        GUILayout.Label(@"Space\Num0");
        GUILayout.Label(@"CtrlL\CtrlR");
        GUILayout.Label("MouseLeft");
        GUILayout.Label("MouseRight");
        GUILayout.Label(@"Left\A");
        GUILayout.Label(@"Right\D");
        GUILayout.Label(@"Up\W");
        GUILayout.Label(@"Down\S");
        GUILayout.Label("Esc");
        GUILayout.Label("P");
        GUILayout.Label(@"ShiftL\ShiftR");
        GUILayout.Label("MouseMid");
        GUILayout.Label("MoveAxis");
        GUILayout.Label("MouseAxis");
        GUILayout.Label("dPadAxis");
        GUILayout.EndVertical();
    }

    private void DrawLabels2()
    {
        GUILayout.BeginVertical();
        GUILayout.Label(" ", GUILayout.Width(80));
        GUILayout.Label("A");
        GUILayout.Label("B");
        GUILayout.Label("X");
        GUILayout.Label("Y");
        GUILayout.Label("LT");
        GUILayout.Label("LB");
        GUILayout.Label("RT");
        GUILayout.Label("RB");
        GUILayout.Label("Left");
        GUILayout.Label("Right");
        GUILayout.Label("Up");
        GUILayout.Label("Down");
        GUILayout.Label("Back");
        GUILayout.Label("Start");
        GUILayout.Label("LS");
        GUILayout.Label("RS");
        GUILayout.Label("LSAxis");
        GUILayout.Label("RSAxis");
        GUILayout.Label("dPadAxis");
        GUILayout.EndVertical();
    }

}

/// <summary>
/// Per-player record filled by PlayerInput.DataProcessing and published through
/// PlayerInput.playerInput.
/// </summary>
public class InputData
{
    public int controller;
    /// <summary>
    /// Idle seconds of the bound device; past 10, SetController looks for another device.
    /// </summary>
    public float controlTimer;

    public bool yes, yesP, no, noP, x, y, jump, squat, attack, attackP, recover, recoverP;
    public bool left, right, up, down, leftP, rightP, upP, downP;
    public bool menu, pause, menuP, pauseP;
    public bool run, runP, defend, defendP;
    public Vector2 move = Vector2.zero; //rectangle 
    public float moveD; //degree
    /// <summary>
    /// Length must stay equal to PlayerInput's countNum, which indexes this array by frame count
    /// modulo 10.
    /// </summary>
    public float[] moveDR = new float[10]; //degree repeat
    public float moveA; //average degree
    public float moveV; //value(deal)
    public float[] moveVR = new float[3]; //value repeat
    public Vector2 turn = Vector2.zero; //rectangle
    public float turnD; //degree
    public float[] turnDR = new float[10]; //degree repeat
    public float turnA; //average degree
    public float turnV; //value(deal)
    public int scholl;
}
