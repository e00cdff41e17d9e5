/*
 * Builds trains on a spline at a station, links the pieces together, and can turn a train round in
 * place. Each visible engine or coach model gets a PhysicalPosition whose two references are
 * controller objects that move along the spline at a set distance. These controllers are chained
 * front to back through connected_items[1]. The one-point builder shares one controller between
 * neighbouring models, while the two-point builder gives each model its own front and rear
 * controller. FindlastItem walks that chain and fills the position and value_difference lists,
 * which the swapping methods then read to lay the cars out behind the engine facing the other way.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class TrainManager : MonoBehaviour
{
    /// <summary>
    /// Found in Start; it supplies the engine, coach and controller prefabs used by both builders,
    /// so Start must run before any train is built.
    /// </summary>
    private TrainSpawner mytrainspawner;
    public static TrackSet trackSet;
    public static LevelItem lvl_item;
    public static TrackItem selectStation;
    /// <summary>
    /// Gap between each compartment controller and the item in front of it, filled by FindlastItem;
    /// entry i belongs to position[i]. Both lists only grow, so callers clear them first, as the
    /// swapping methods do.
    /// </summary>
    public List<float> value_difference = new List<float>();
    /// <summary>
    /// Compartment controllers in chain order from just behind the engine to the tail, filled by
    /// FindlastItem; the engine itself is never added.
    /// </summary>
    public List<TrackItem> position = new List<TrackItem>();
    /// <summary>
    /// Gives both objects a 2x2x2 trigger box and a 100-mass rigidbody with gravity off and every
    /// axis frozen. Physics never moves them, but Unity can still raise trigger events between them
    /// and other colliders.
    /// </summary>
    public void AddCrashCollider(GameObject player, GameObject total_car)
    {
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>();
        player.GetComponent<Rigidbody>().mass = 100f;
        player.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        player.GetComponent<BoxCollider>().isTrigger = true;
        player.GetComponent<Rigidbody>().useGravity = false;
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

        total_car.AddComponent<BoxCollider>();
        total_car.AddComponent<Rigidbody>();
        total_car.GetComponent<Rigidbody>().mass = 100f;
        total_car.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        total_car.GetComponent<BoxCollider>().isTrigger = true;
        total_car.GetComponent<Rigidbody>().useGravity = false;
        total_car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
    }
    /// <summary>
    /// Follows connected_items[1] recursively from t to the last linked item and returns it, or
    /// returns null if t is neither a train nor a compartment. Gaps come from InitialDistance, the
    /// spawn distances, not the current Distance. Example: engine at 100 with compartments at 90
    /// and 82 gives value_difference [10, 8] and position [90-item, 82-item].
    /// </summary>
    public TrackItem FindlastItem(TrackItem t)
    {
        float calc = 0;
        if (t.trackItemType == TrackItemType.Train)
        {
            if (t.GetComponent<TrainController>().connected_items[1] != null)
            {
                calc = t.GetComponent<SplineWalkerDistance>().InitialDistance
                    - t.GetComponent<TrainController>().connected_items[1].GetComponent<SplineWalkerDistance>().InitialDistance;
                // Absolute value keeps the gap positive whichever direction the train was laid out
                // in.
                value_difference.Add(Mathf.Abs(calc));
                t = t.GetComponent<TrainController>().connected_items[1];
                return FindlastItem(t);
            }
            else
            {
                return t;
            }
        }
        else if (t.trackItemType == TrackItemType.Compartment)
        {
            if (t.GetComponent<CompartmentController>().connected_items[1] != null)
            {
                calc = t.GetComponent<CompartmentController>().GetComponent<SplineWalkerDistance>().InitialDistance
                    - t.GetComponent<CompartmentController>().connected_items[1].GetComponent<SplineWalkerDistance>().InitialDistance;
                position.Add(t);
                value_difference.Add(Mathf.Abs(calc));
                t = t.GetComponent<CompartmentController>().connected_items[1];
                return FindlastItem(t);
            }
            else
            {
                // The tail is recorded here with no gap of its own, so position ends up with one
                // entry per gap in value_difference.
                position.Add(t);
                return t;
            }
        }
        else return null;
    }
    /// <summary>
    /// Builds an engine, no_of_compartments coaches and a tail coach, and returns the engine's head
    /// controller. Neighbouring models share a controller, so each coach's front point is the
    /// previous model's rear point. compartment_id needs at least no_of_compartments entries, and
    /// its first entry also picks the tail coach.
    /// </summary>
    public GameObject indianTrainGeneratingOnepoint(int train_id, int[] compartment_id, int no_of_compartments, TrackItem tempstation, GameObject trains)
    {
        // One extra slot for the tail coach, which is built on the last pass of the loop.
        int lsize = no_of_compartments + 1;
        float tempposition = 0;

        GameObject[] compartments = new GameObject[lsize];
        float direction_value = 0;
        GameObject[] comppartmentcontroller = new GameObject[lsize];

        CurvySpline tempspline = (CurvySpline)tempstation.GetComponent<SplineAlign>().Spline;
        Direction tempdirection = tempstation.GetComponent<StationController>().direction;
        int car_number = 1;
        // At the first or fourth listed station, the start point is pulled back against the travel
        // direction by Game.total_val; at any other station it is the station distance itself.
        if (tempstation.GetComponent<StationController>().station_id == Game.trackSet.stations[0] || tempstation.GetComponent<StationController>().station_id == Game.trackSet.stations[3])
        {
            switch (tempdirection)
            {
                case Direction.forward:
                    tempposition = tempstation.GetComponent<SplineAlign>().Distance - Game.total_val;
                    break;
                case Direction.backward:
                    tempposition = tempstation.GetComponent<SplineAlign>().Distance + Game.total_val;
                    break;
            }
        }
        else
        {
            tempposition = tempstation.GetComponent<SplineAlign>().Distance;
        }
        // The start then moves 2 units in the travel direction. Example: forward, station at 50,
        // total_val 10 gives 50 - 10 + 2 = 42; backward at a plain station at 50 gives 48.
        if (tempdirection == Direction.forward)
        {
            // This sign multiplies every length below so that later cars land behind the engine,
            // whichever way the station faces.
            direction_value = 1;
            tempposition = tempposition + 2;
        }
        if (tempdirection == Direction.backward)
        {
            direction_value = -1;
            tempposition = tempposition - 2;
        }

        #region trainIndianGeneration
        // Visible engine model. Its light children are looked up by name, so the prefab must
        // contain all four.
        GameObject IndianEngine = (GameObject)Instantiate(mytrainspawner.indian_train_engines[train_id]);
        GameObject CabinLight = IndianEngine.transform.FindChild("cabinlight").gameObject;
        GameObject HeadLight = IndianEngine.transform.FindChild("headlight").gameObject;
        GameObject OutviewLight = IndianEngine.transform.FindChild("outviewlight").gameObject;
        GameObject UltralightBeam = IndianEngine.transform.FindChild("UltralightBeam").gameObject;

        // The cabin light is always off; the headlight and beam stay on only when
        // Game.gameData.time is 4.
        CabinLight.SetActive(false);
        if (Game.gameData.time != 4)
        {
            UltralightBeam.SetActive(false);
            HeadLight.SetActive(false);
        }
        // Wheel points sit at 10% and 90% of the model length, and the offset starts at the front
        // one; for example, length 20 gives 2, 18 and an offset of 2.
        IndianEngine.GetComponent<TrainLength>().wheel_pos1 = IndianEngine.GetComponent<TrainLength>().length * 0.1f;
        IndianEngine.GetComponent<TrainLength>().wheel_pos2 = IndianEngine.GetComponent<TrainLength>().length * 0.9f;
        IndianEngine.GetComponent<TrainLength>().offset = IndianEngine.GetComponent<TrainLength>().wheel_pos1;
        IndianEngine.AddComponent<PhysicalPosition>();
        IndianEngine.transform.parent = trains.transform;

        #region indian_engine_initiallization
        // Controllers that walk the spline; the engine model follows them through its
        // PhysicalPosition references.
        GameObject temp_engine = (GameObject)Instantiate(mytrainspawner.Engine[train_id]);
        GameObject temp_compartment1 = (GameObject)Instantiate(mytrainspawner.Compartment);

        temp_engine.GetComponent<TrainController>().direction = tempdirection;
        temp_compartment1.GetComponent<CompartmentController>().direction = tempdirection;
        temp_compartment1.transform.parent = trains.transform;
        temp_engine.GetComponent<SplineWalkerDistance>().Spline = tempspline;
        temp_compartment1.GetComponent<SplineWalkerDistance>().Spline = tempspline;

        // The engine model is driven by the engine controller at its front and by the first
        // compartment controller at its rear, which is placed one engine length behind.
        IndianEngine.GetComponent<PhysicalPosition>().reference[0] = temp_engine;
        IndianEngine.GetComponent<PhysicalPosition>().reference[1] = temp_compartment1;
        IndianEngine.GetComponent<PhysicalPosition>().reference[0].GetComponent<TrainController>().connected_items[1] = IndianEngine.GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
        IndianEngine.GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance = tempposition;
        IndianEngine.GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance =
            tempposition - IndianEngine.GetComponent<TrainLength>().length * direction_value;
        #endregion

        for (int i = 0; i < compartments.Length; i++)
        {
            if (i == compartments.Length - 1)
            {
                // The tail prefab is chosen from the coachType of the first coach's prefab, minus
                // one, to index indian_last_compart.
                compartments[i] = (GameObject)Instantiate(mytrainspawner.indian_last_compart[(int)mytrainspawner.indian_train_compart[compartment_id[0]].GetComponent<TrainLength>().coachType - 1]);
            }
            else
            {
                compartments[i] = (GameObject)Instantiate(mytrainspawner.indian_train_compart[compartment_id[i]]);
            }
            compartments[i].transform.parent = trains.transform;
            compartments[i].GetComponent<TrainLength>().wheel_pos1 = compartments[i].GetComponent<TrainLength>().length * 0.1f;
            compartments[i].GetComponent<TrainLength>().wheel_pos2 = compartments[i].GetComponent<TrainLength>().length * 0.9f;
            compartments[i].GetComponent<TrainLength>().offset = compartments[i].GetComponent<TrainLength>().wheel_pos1;

            comppartmentcontroller[i] = (GameObject)Instantiate(mytrainspawner.Compartment);
            comppartmentcontroller[i].GetComponent<CompartmentController>().direction = tempdirection;
            comppartmentcontroller[i].transform.parent = trains.transform;
            comppartmentcontroller[i].GetComponent<SplineWalkerDistance>().Spline = tempspline;
            // Controllers are named compartment1, compartment2 and so on, in chain order.
            comppartmentcontroller[i].name = "compartment" + car_number;
            car_number++;

            compartments[i].gameObject.AddComponent<PhysicalPosition>();
            // The first coach's front point is the engine's rear controller, and each later coach
            // reuses the previous coach's rear controller. Each new rear controller is linked from
            // the front one and set one coach length further back. For example, head at 42 going
            // forward, engine length 20 and coach length 15 give 22, then 7.
            if (i == 0)
            {
                compartments[i].GetComponent<PhysicalPosition>().reference[0] = temp_compartment1;
                compartments[i].GetComponent<PhysicalPosition>().reference[1] = comppartmentcontroller[i];
                compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<CompartmentController>().connected_items[1] = compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
                compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance =
                    compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance
                        - compartments[i].GetComponent<TrainLength>().length * direction_value;
            }
            else if (i < compartments.Length)
            {
                compartments[i].GetComponent<PhysicalPosition>().reference[0] = compartments[i - 1].GetComponent<PhysicalPosition>().reference[1];
                compartments[i].GetComponent<PhysicalPosition>().reference[1] = comppartmentcontroller[i];
                compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<CompartmentController>().connected_items[1] = compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
                compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance =
                    compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance
                    - compartments[i].GetComponent<TrainLength>().length * direction_value;
            }
        }
        // The returned object heads the connected_items chain that FindlastItem and the swapping
        // methods walk.
        return temp_engine;
        #endregion
    }

    /// <summary>
    /// Builds an engine and no_of_compartments coaches, with no separate tail coach, and returns
    /// the engine's head controller. Here every coach gets its own front and rear controller,
    /// placed at its wheel points rather than a full length apart.
    /// </summary>
    public GameObject indianTrainGeneratingTwopoint(int train_id, int[] compartment_id, int no_of_compartments, TrackItem tempstation, GameObject trains)
    {
        GameObject[] temp_indian_compartment = new GameObject[2];
        GameObject[] compartments = new GameObject[no_of_compartments];
        float tempposition = tempstation.GetComponent<SplineAlign>().Distance;
        float tempdirectionvalue = 0;

        CurvySpline tempspline = (CurvySpline)tempstation.GetComponent<SplineAlign>().Spline;
        int car_number = 1;
        Direction tempdirection = tempstation.GetComponent<StationController>().direction;

        if (tempdirection == Direction.forward)
        {
            tempdirectionvalue = 1;
        }
        if (tempdirection == Direction.backward)
        {
            tempdirectionvalue = -1;
        }

        #region trainIndianGeneration 
        GameObject IndianEngine = (GameObject)Instantiate(mytrainspawner.indian_train_engines[train_id]);
        IndianEngine.transform.parent = trains.transform;
        IndianEngine.GetComponent<TrainLength>().wheel_pos1 = IndianEngine.GetComponent<TrainLength>().length * 0.1f;
        IndianEngine.GetComponent<TrainLength>().wheel_pos2 = IndianEngine.GetComponent<TrainLength>().length * 0.9f;
        IndianEngine.GetComponent<TrainLength>().offset = IndianEngine.GetComponent<TrainLength>().wheel_pos1;
        IndianEngine.AddComponent<PhysicalPosition>();

        GameObject temp_engine = (GameObject)Instantiate(mytrainspawner.Engine[train_id]);
        IndianEngine.transform.parent = trains.transform;
        GameObject temp_compartment1 = (GameObject)Instantiate(mytrainspawner.Compartment);
        temp_compartment1.transform.parent = trains.transform;

        temp_engine.GetComponent<SplineWalkerDistance>().Spline = tempspline;
        temp_engine.GetComponent<TrainController>().direction = tempdirection;
        temp_compartment1.GetComponent<SplineWalkerDistance>().Spline = tempspline;
        temp_compartment1.GetComponent<CompartmentController>().direction = temp_engine.GetComponent<TrainController>().direction;

        IndianEngine.GetComponent<PhysicalPosition>().reference[0] = temp_engine;
        IndianEngine.GetComponent<PhysicalPosition>().reference[1] = temp_compartment1;
        IndianEngine.GetComponent<PhysicalPosition>().reference[0].GetComponent<TrainController>().connected_items[1] = IndianEngine.GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
        // The engine's two controllers sit at its wheel points behind the station distance.
        // Example: station at 100, forward, engine length 20 gives 98 and 82.
        IndianEngine.GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance =
            tempposition - IndianEngine.GetComponent<TrainLength>().wheel_pos1 * tempdirectionvalue;
        IndianEngine.GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance =
            tempposition - IndianEngine.GetComponent<TrainLength>().wheel_pos2 * tempdirectionvalue;

        for (int i = 0; i < compartments.Length; i++)
        {
            compartments[i] = (GameObject)Instantiate(mytrainspawner.indian_train_compart[compartment_id[i]]);
            compartments[i].transform.parent = trains.transform;
            compartments[i].GetComponent<TrainLength>().wheel_pos1 = compartments[i].GetComponent<TrainLength>().length * 0.1f;
            compartments[i].GetComponent<TrainLength>().wheel_pos2 = compartments[i].GetComponent<TrainLength>().length * 0.9f;
            compartments[i].GetComponent<TrainLength>().offset = compartments[i].GetComponent<TrainLength>().wheel_pos1;
            compartments[i].gameObject.AddComponent<PhysicalPosition>();

            // Two new controllers per coach, front then rear, named in sequence, so coach 1 owns
            // compartment1 and compartment2.
            for (int j = 0; j < 2; j++)
            {
                temp_indian_compartment[j] = (GameObject)Instantiate(mytrainspawner.Compartment);
                temp_indian_compartment[j].transform.parent = trains.transform;
                temp_indian_compartment[j].GetComponent<SplineWalkerDistance>().Spline = tempspline;
                temp_indian_compartment[j].GetComponent<CompartmentController>().direction = tempdirection;
                compartments[i].GetComponent<PhysicalPosition>().reference[j] = temp_indian_compartment[j];
                temp_indian_compartment[j].name = "compartment" + (car_number);
                car_number++;
            }

            if (i == 0)
            {
                // The first coach's front controller is linked from the engine's rear controller.
                // It is placed further back by the engine's wheel_pos1 plus the coach's own
                // offset. Example: engine rear at 82 with wheel_pos1 2 and coach length 10 (offset
                // 1) gives 79.
                IndianEngine.GetComponent<PhysicalPosition>().reference[1].GetComponent<CompartmentController>().connected_items[1] = compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<TrackItem>();
                compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance =
                    IndianEngine.GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance
                        - tempdirectionvalue * IndianEngine.GetComponent<TrainLength>().wheel_pos1
                        - tempdirectionvalue * compartments[i].GetComponent<TrainLength>().offset;
                compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<CompartmentController>().connected_items[1] = compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
                // The rear controller sits wheel_pos2 minus wheel_pos1 behind the front one; in
                // the same example that is 79 - 9 + 1 = 71.
                compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance =
                    compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance
                        - tempdirectionvalue * compartments[i].GetComponent<TrainLength>().wheel_pos2
                        + tempdirectionvalue * compartments[i].GetComponent<TrainLength>().wheel_pos1;
                // The rear link is cleared here and only filled when the next coach is built, so
                // the last coach's rear controller ends the chain.
                compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<CompartmentController>().connected_items[1] = null;
            }
            else if (i < compartments.Length)
            {
                // Later coaches chain off the previous coach's rear controller in the same way,
                // spaced by the previous coach's wheel_pos1 and this coach's offset. The previous
                // rear controller is then linked to this coach's front.
                compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance =
                    compartments[i - 1].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance
                        - tempdirectionvalue * compartments[i - 1].GetComponent<TrainLength>().wheel_pos1
                        - tempdirectionvalue * compartments[i].GetComponent<TrainLength>().offset;
                compartments[i - 1].GetComponent<PhysicalPosition>().reference[1].GetComponent<CompartmentController>().connected_items[1] = compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<TrackItem>();
                compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<CompartmentController>().connected_items[1] = compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<TrackItem>();
                compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<SplineWalkerDistance>().InitialDistance =
                    compartments[i].GetComponent<PhysicalPosition>().reference[0].GetComponent<SplineWalkerDistance>().InitialDistance
                        - tempdirectionvalue * compartments[i].GetComponent<TrainLength>().wheel_pos2
                        + tempdirectionvalue * compartments[i].GetComponent<TrainLength>().wheel_pos1;
                compartments[i].GetComponent<PhysicalPosition>().reference[1].GetComponent<CompartmentController>().connected_items[1] = null;
            }
        }
        return temp_engine;
        #endregion
    }
    void Start()
    {
        // Looked up by object name.
        mytrainspawner = GameObject.Find("TrainSpawner").GetComponent<TrainSpawner>();
    }

    /// <summary>
    /// Turns a train round in place: the engine moves to the tail's current distance and faces the
    /// other way. Every compartment is then laid out behind it using the spawn-time gaps from
    /// FindlastItem. t must be a train whose chain FindlastItem can walk.
    /// </summary>
    public void SwappingTrainOnepoint(TrackItem t)
    {
        // Cleared first because FindlastItem only appends.
        position.Clear();
        value_difference.Clear();
        t.GetComponent<TrainController>().FlushNextTrackItems();
        TrackItem last = FindlastItem(t);
        int sign = 0;
        // This uses the current Distance, not the spawn distance, so the engine lands where the
        // tail is now.
        float last_position = last.GetComponent<SplineWalkerDistance>().Distance;
        // sign is the sign of the new direction, used to place each compartment behind the engine
        // as it now faces.
        switch (t.GetComponent<TrainController>().direction)
        {
            case Direction.forward:
                t.GetComponent<TrainController>().direction = Direction.backward;
                sign = -1;
                break;
            case Direction.backward:
                t.GetComponent<TrainController>().direction = Direction.forward;
                sign = 1;
                break;
        }
        t.GetComponent<SplineWalkerDistance>().Distance = last_position;
        t.track_position = last_position;
        // Removed and added again after the new distance is written, so the track manager holds
        // the item with its updated track_position.
        GameController.trackManager.removeTrackItem(t);
        GameController.trackManager.AddTrackItem(t);
        // Example: engine heading forward, tail at 40, gaps [10, 8]. The engine goes to 40 facing
        // backward, sign is -1, the first compartment goes to 50 and the next to 58.
        for (int i = 0; i < position.Count; i++)
        {
            if (i == 0)
            {
                // Only the first compartment also gets current_position set here; each later one
                // is placed from the Distance of the one before it.
                position[i].GetComponent<CompartmentController>().direction = t.GetComponent<TrainController>().direction;
                position[i].GetComponent<SplineWalkerDistance>().Distance = last_position - value_difference[i] * sign;
                position[i].GetComponent<CompartmentController>().current_position = last_position - value_difference[i] * sign;
                position[i].track_position = position[i].GetComponent<CompartmentController>().current_position;
            }
            else if (i < position.Count)
            {
                position[i].GetComponent<CompartmentController>().direction = t.GetComponent<TrainController>().direction;
                position[i].GetComponent<SplineWalkerDistance>().Distance = position[i - 1].GetComponent<SplineWalkerDistance>().Distance - value_difference[i] * sign;
                position[i].track_position = position[i].GetComponent<SplineWalkerDistance>().Distance;
            }
            GameController.trackManager.removeTrackItem(position[i]);
            GameController.trackManager.AddTrackItem(position[i]);
        }
    }
    /// <summary>
    /// Performs the same reversal as SwappingTrainOnepoint. With the two-point builder, each coach
    /// puts two controllers in the chain, so each controller keeps its own spawn-time gap.
    /// </summary>
    public void SwappingTrainTwopoint(TrackItem t)
    {
        position.Clear();
        value_difference.Clear();
        t.GetComponent<TrainController>().FlushNextTrackItems();
        TrackItem last = FindlastItem(t);
        int sign = 0;
        float last_position = last.GetComponent<SplineWalkerDistance>().Distance;
        switch (t.GetComponent<TrainController>().direction)
        {
            case Direction.forward:
                t.GetComponent<TrainController>().direction = Direction.backward;
                sign = -1;
                break;
            case Direction.backward:
                t.GetComponent<TrainController>().direction = Direction.forward;
                sign = 1;
                break;
        }
        t.GetComponent<SplineWalkerDistance>().Distance = last_position;
        t.track_position = last_position;
        GameController.trackManager.removeTrackItem(t);
        GameController.trackManager.AddTrackItem(t);
        for (int i = 0; i < position.Count; i++)
        {
            if (i == 0)
            {
                position[i].GetComponent<CompartmentController>().direction = t.GetComponent<TrainController>().direction;
                position[i].GetComponent<SplineWalkerDistance>().Distance = last_position - value_difference[i] * sign;
                position[i].GetComponent<CompartmentController>().current_position = last_position - value_difference[i] * sign;
                position[i].track_position = position[i].GetComponent<CompartmentController>().current_position;
            }
            else if (i < position.Count)
            {
                position[i].GetComponent<CompartmentController>().direction = t.GetComponent<TrainController>().direction;
                position[i].GetComponent<SplineWalkerDistance>().Distance = position[i - 1].GetComponent<SplineWalkerDistance>().Distance - value_difference[i] * sign;
                position[i].track_position = position[i].GetComponent<SplineWalkerDistance>().Distance;
            }
            GameController.trackManager.removeTrackItem(position[i]);
            GameController.trackManager.AddTrackItem(position[i]);
        }
    }

    void Update()
    {
            
    }
}
