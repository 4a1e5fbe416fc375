/*
 * Represents a tappable pipe tile whose Rotations counts clockwise quarter turns. A tap starts a
 * 0.25 s DOTween turn, which is registered in GameController's pipesTween and countTween. When the
 * turn completes, the pipe advances its count and unregisters itself; once no pipe is still
 * turning, it asks PipeMatrix whether the path is complete and calls Win. The Connects methods
 * report open sides from type and count.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Pipe : MonoBehaviour
{
    public enum PipeType { Straight, Round}

    int _rotations;
    [SerializeField]
    PipeType _type;
    bool _isPlaying;
    bool _isFilling;
    float _rotationTime = 0.5f;

    GameController controller;
    PipeMatrix matrix;

    public int Rotations
    {
        get {
            return _rotations;
        }
        set {
            _rotations = value;
            // The setter snaps the transform with no tween, which suits initial layout.
            this.transform.rotation = Quaternion.Euler(new Vector3(0,0, -90 * _rotations));
        }
    }
    void Start()
    {
        controller = MonoSingleton<GameController>.Instance;
        matrix = MonoSingleton<PipeMatrix>.Instance;
    }

    public void Rotate()
    {
        _isPlaying = true;
        // Targets one quarter turn past the current count. _rotations changes only in EndRotation,
        // so the Connects checks report the old orientation while the pipe is animating.
        transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, 0, -90 * (_rotations + 1))), .25f)
            .OnComplete(EndRotation);
        controller.pipesTween.Add(transform);
        controller.countTween++;
    }
    public void EndRotation()
    {
        _isPlaying = false;
        // Wrapping 3 back to 0 and resetting to identity keeps the count and the angle within 0 to
        // -270 degrees.
        if (_rotations == 3)
        {
            _rotations = 0;
            this.transform.rotation = Quaternion.identity;
        }
        else
            _rotations++;
        controller.pipesTween.Remove(transform);
        controller.countTween--;
        if (controller.pipesTween.Count == 0 && matrix.HasGoodPath())
        {
            controller.Win();
        }
    }
    public PipeType Type
    {
        get { return this._type; }
    }

    public bool IsPlaying
    {
        get { return _isPlaying; }
    }
    public void OnTouched()
    {
        if (!_isPlaying)
        {
            Rotate();
        }
    }
    public bool ConnectsUp()
    {
        // Straight is vertical on even counts and horizontal on odd ones. Round opens up and right
        // at 0, right and down at 1, down and left at 2, and left and up at 3.
        return (_type == PipeType.Straight && _rotations % 2 == 0) || (_type == PipeType.Round && (_rotations % 4 == 0 || _rotations % 4 == 3));
    }
    public bool ConnectsDown()
    {
        return (_type == PipeType.Straight && _rotations % 2 == 0) || (_type == PipeType.Round && (_rotations % 4 == 1 || _rotations % 4 == 2));
    }
    public bool ConnectsLeft()
    {
        return (_type == PipeType.Straight && _rotations % 2 == 1) || (_type == PipeType.Round && (_rotations % 4 == 2 || _rotations % 4 == 3));
    }
    public bool ConnectsRight()
    {
        return (_type == PipeType.Straight && _rotations % 2 == 1) || (_type == PipeType.Round && (_rotations % 4 == 0 || _rotations % 4 == 1));
    }
}
