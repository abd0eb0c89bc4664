// Stand-in for DOTween: its namespace only, which src imports and does not use.
namespace DG.Tweening
{
}
